/*
 * Applies the SceneSingleton pattern to StateMachine types: Instance finds and caches the first T,
 * and Awake removes this GameObject when more than one T exists.
 */
using UnityEngine;

public class StateMachineSingleton<T>:StateMachine where T: StateMachine {
    private static readonly object _lock = new object();
    private static T _instance;

    public static T Instance {
        get {
            lock(_lock) {
                if(_instance == null){
                    _instance = FindObjectOfType<T>();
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
