/*
 * Base for scene components reached through Instance, which finds the first T in the scene on
 * demand and caches it; Awake removes this GameObject when more than one T exists.
 */
using UnityEngine;

public class SceneSingleton<T>:MonoBehaviour where T: MonoBehaviour {

    private static readonly object _lock = new object();
    private static T _instance;

    public static T Instance {
        get {
            lock(_lock) {
                if(_instance == null) {
                    _instance = Object.FindObjectOfType<T>();
                }

                return _instance;
            }           
        }
    }

	public virtual void Awake(){
		if(FindObjectsOfType<T>().Length > 1){
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
}
