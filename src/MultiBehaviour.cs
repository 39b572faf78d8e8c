using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object that can hold more than one instance of an object
/// </summary>
/// <typeparam name="T"></typeparam>
public class MultiBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// One list per closed type T, shared by all its instances. Holds only enabled instances:
    /// OnEnable adds, OnDisable removes.
    /// </summary>
    private static List<T> _instances;
    public static List<T> Instances
    {
        get
        {
            if (_instances == null)
                _instances = new List<T>();
            
            return _instances;
        }
    }

    protected void OnEnable()
    {
        if (_instances == null)
            _instances = new List<T>();
        _instances.Add(this as T);
    }

    protected void OnDisable()
    {
        _instances.Remove(this as T);
    }
}
