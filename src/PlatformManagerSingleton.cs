/*
 * Lazily creates one shared T per closed generic type on first access, locking so that concurrent
 * first calls share one instance.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PlatformManagerSingleton<T> : PlatformManager where T : PlatformManager, new()
{
	private static object _lock = new object();
	private static T _instance;
	
	public static T Instance { get { lock ( _lock ) { if ( _instance == null ) _instance = new T(); } return _instance; } }
}
