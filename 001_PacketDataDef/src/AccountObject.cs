/*
 * Hands out one component of type T, built on demand on a new GameObject named after T. Both are
 * held only through weak references, so nothing here keeps them alive.
 */
using System;
using UnityEngine;

/// <summary>
/// 로그인 정보를 처리하는 템플릿
/// </summary>
public class AccountObject<T> : MonoBehaviour where T : MonoBehaviour
{
    static WeakReference _container;

    static WeakReference _instance;

    /// <summary>
    /// IAccountObject로 로그인 처리를 했으므로 IAccountObject말고 자기 자신으로 인스턴스 하게 변경됨. 
    /// </summary>
    public static T Instance
    {
        get
        {
            GameObject conatiner;

            if (_container != null)
            {
                conatiner = _container.Target as GameObject;

                // A destroyed GameObject also compares equal to null here, so it is replaced by a
                // new one, just like a collected one.
                if (conatiner != null)
                {
                    return _instance.Target as T;
                }
            }

            conatiner = new GameObject();
            conatiner.name = typeof(T).Name;
            T instance = conatiner.AddComponent(typeof(T)) as T;

            _container = new WeakReference(conatiner, false);
            _instance = new WeakReference(instance, false);

            return instance;
        }

    }
}
