// Stand-in for the publisher's promo server and the network to it: a request for an address on
// this machine (localhost or 127.0.0.1) is answered from the files under PromoServer/ beside this
// assembly, e.g. http://localhost/promo/local.json from PromoServer/promo/local.json.
using System;
using System.IO;

namespace MelreDor
{
	public static class PromoServer
	{
		public static readonly string Root = Path.Combine(AppContext.BaseDirectory, "PromoServer");

		/// <summary>
		/// The body of the answer, or null with the error when the address is not on this machine
		/// or names no file.
		/// </summary>
		public static byte[] Get(string url, out string error) {
			Console.WriteLine("[PromoServer] GET " + url);
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsLoopback) {
				error = "Cannot connect to " + url;
				return null;
			}
			string path = Path.Combine(Root, uri.AbsolutePath.TrimStart('/'));
			if (!File.Exists(path)) {
				error = "404 Not Found: " + url;
				return null;
			}
			error = null;
			return File.ReadAllBytes(path);
		}
	}
}
