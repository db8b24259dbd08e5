/// <summary>
/// Two values kept together. A struct, so array elements can be filled in place.
/// </summary>
[System.Serializable]
public struct Pair<T1, T2>
{
    public T1 First;
    public T2 Second;

    public Pair(T1 _oFirst, T2 _oSecond)
    {
        First = _oFirst;
        Second = _oSecond;
    }
}
