using UnityEngine;

/// <summary>
/// Fixed-size pool. A slot's instance is created on the first Get that uses it.
/// </summary>
public class ObjectPool<T> where T : PoolableBehaviour<T>
{
	private ObjectPoolSlot<T>[] _objects;
	public T prefab;
	public Transform poolTransform;

	// -- if true then when all instances will be occupied, this pool will free the oldest instance and provide it to next Get call
	// -- if false this pool will do nothing when there is no available instances.
	private bool _automaticallyFreeOldestObject;

	public ObjectPool (T prefab, int size, Transform poolTransform, bool automaticallyFreeOldestObject = true)
	{
		_objects = new ObjectPoolSlot<T>[size];
		this.prefab = prefab;
		this.poolTransform = poolTransform;

		this._automaticallyFreeOldestObject = automaticallyFreeOldestObject;

		for (int i = 0; i < _objects.Length; i++)
		{
			_objects [i] = new ObjectPoolSlot<T> (this, this.prefab);
			// The slot stores itself, and hands that reference to its instance as slot.
			_objects [i].mySlot = _objects [i];
		}
	}

	public T Get()
	{
		// With auto-free off, the sentinel is negative infinity, so no busy slot counts as older
		// and a full pool returns null.
		float oldestObject =  (_automaticallyFreeOldestObject ? 1 : -1) * float.PositiveInfinity;
		int oldestIndex = -1;
		for (int i = 0; i < _objects.Length; i++) 
		{
			var slot = _objects [i];
			if (slot.available) 
			{
				// The instance comes back inactive under poolTransform, so the caller must
				// activate and position it.
				slot.available = false;
				slot.usedTime = Time.time;
				slot.Start ();

				return _objects [i].obj;
			}
			else
			{
				if (slot.usedTime < oldestObject)
				{
					oldestObject = slot.usedTime;
					oldestIndex = i;
				}
			}
		}

		// The oldest slot is freed first, so its instance too comes back inactive under
		// poolTransform.
		if (oldestIndex != -1)
		{
			_objects[oldestIndex].Free ();
			_objects[oldestIndex].available = false;
			_objects[oldestIndex].usedTime = Time.time;
			return _objects[oldestIndex].obj;
		}

		return null;
	}

	/// <summary>
	/// Matches by reference. An object not in this pool is ignored.
	/// </summary>
	public void Free(T obj)
	{
		for (int i = 0; i < _objects.Length; i++) 
		{
			if (_objects [i].obj == obj) 
			{
				_objects [i].Free ();
				break;
			}
		}
	}

	public class ObjectPoolSlot<T1> where T1 : PoolableBehaviour<T1>
	{
		public bool available;
		public float usedTime;
		public T1 obj;

		ObjectPool<T1> _pool;
		public ObjectPool<T1>.ObjectPoolSlot<T1> mySlot;
		T1 _prefab;

		public ObjectPoolSlot (ObjectPool<T1> pool, T1 prefab)
		{
			_prefab = prefab;
			_pool = pool;
			Reset ();
		}

		public void Start()
		{
			if (obj == null) 
			{
				obj = GameObject.Instantiate<T1> (_prefab);
				//-- NOTE: moved because might not run Awake properly!
				obj.gameObject.SetActive(false);
				obj.transform.position = -Vector3.one * 666;
                
				obj.transform.parent = _pool.poolTransform;
				obj.pool = _pool;
				obj.slot = mySlot;
			} 
		}

		public void Free()
		{
			Reset ();
		}

		protected void Reset()
		{
			this.available = true;
			// Freeing also stamps the time, so a freshly freed slot ranks as recent.
			usedTime = Time.time;
			if (obj != null)
			{
				obj.transform.parent = _pool.poolTransform;
				obj.gameObject.SetActive (false);
			}
		}
	}
}

public class PoolableBehaviour<T> : MonoBehaviour where T : PoolableBehaviour<T>
{
	public ObjectPool<T> pool;
	public ObjectPool<T>.ObjectPoolSlot<T> slot;

	/// <summary>
	/// Needs pool, which is set only when the pool instantiates the object.
	/// </summary>
	public virtual void Free()
	{
		pool.Free (this as T);
	}
}
