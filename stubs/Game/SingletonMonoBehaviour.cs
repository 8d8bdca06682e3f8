// Stand-in for the game's singleton base class (not the game's code).
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// The live instance, or a new one on its own GameObject that survives scene changes. A read made
    /// while the instance is being constructed returns it.
    /// </summary>
    public static T Instance
    {
        get {
            var instance = FindObjectOfType<T>();
            if (instance == null) {
                var obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<T>();
            }
            return instance;
        }
    }
}
