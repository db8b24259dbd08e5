/// <summary>
/// Where a HOCPrimitive reads its value: its own field, a referenced container, or a container
/// found by GameObject name.
/// </summary>
public enum ePrimitiveReferenceType
{
    Direct = 0,
    Container = 1,
    ContainerName = 2,
}
