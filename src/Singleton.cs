/// <summary>
/// Lazily creates one T with its parameterless constructor on first Instance access; the lock keeps
/// concurrent first calls from creating two.
/// </summary>
public class Singleton<T> where T:class, new() {
    private static readonly object _lock = new object();
    private static T _instance;

    public static T Instance {
        get {
            lock(_lock) {
                if(_instance == null) {
                    _instance = new T();
                }

                return _instance;
            }           
        }
    }
}
