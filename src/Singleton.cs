using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get { return _instance; }
    }

    private static T _instance;
    [SerializeField]
    private bool _dontDestroyOnLoad = true;

    /// <summary>
    /// The first Awake claims Instance; a later one destroys the existing instance and claims
    /// Instance in its place. With _dontDestroyOnLoad set, the object survives scene loads.
    /// </summary>
    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
        else if (_instance != (this as T))
        {
            Destroy(_instance.gameObject);
            _instance = this as T;
        }

        if (_dontDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Destroying the instance that holds the shared reference nulls it until another Awake
    /// assigns it.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (_instance == this as T)
        {
            _instance = null;
        }
    }
}
