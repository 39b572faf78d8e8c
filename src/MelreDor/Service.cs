using System;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace MelreDor
{
	/// <summary>
	/// The client side of the promo service: Load fetches the current cross-promotion from the
	/// address for the product's service mode and keeps it with the time it arrived.
	/// </summary>
	public class Service : MonoBehaviour
	{
		/// <summary>
		/// The promo service's address on this machine; {0} is the service mode's name in lower
		/// case (local, debug, release).
		/// </summary>
		public string UrlFormat = "http://localhost/promo/{0}.json";

		/// <summary>
		/// The service's JSON names members in snake case (ImageUrl is image_url). These settings
		/// read its answers and write promo data back in the same form.
		/// </summary>
		public static readonly JsonSerializerSettings CSharpToJsonSettings = new JsonSerializerSettings {
			ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() }
		};

		public event Action<Service> OnComplete;
		public event Action<Service> OnError;

		public ServiceState State { get; protected set; }
		public string Error { get; protected set; }
		public PromoData PromoData { get; protected set; }

		/// <summary>
		/// Time.realtimeSinceStartup when the promo data arrived; 0 before any has.
		/// </summary>
		public float Timestamp { get; protected set; }

		public void Clear() {
			StopAllCoroutines();
			State = ServiceState.Unknown;
			Error = null;
			PromoData = null;
			Timestamp = 0f;
		}

		public void Load() {
			StopAllCoroutines();
			State = ServiceState.Loading;
			StartCoroutine(LoadPromoData());
		}

		/// <summary>
		/// The answer comes a frame later, as it would over the network. Without product info
		/// there is no service mode, so no address to ask.
		/// </summary>
		IEnumerator LoadPromoData() {
			yield return null;
			Controller controller = Controller.Instance;
			if (controller.ProductInfo == null) {
				Fail("No product info for " + controller.Native.BundleId);
				yield break;
			}
			string error;
			byte[] answer = PromoServer.Get(string.Format(UrlFormat, controller.ServiceMode.ToString().ToLowerInvariant()), out error);
			if (answer == null) {
				Fail(error);
				yield break;
			}
			PromoData = JsonConvert.DeserializeObject<PromoData>(Encoding.UTF8.GetString(answer), CSharpToJsonSettings);
			Timestamp = Time.realtimeSinceStartup;
			State = ServiceState.Complete;
			if (OnComplete != null) { OnComplete(this); }
		}

		void Fail(string error) {
			Error = error;
			State = ServiceState.Error;
			if (OnError != null) { OnError(this); }
		}
	}
}
