/*
 * Resolves serialized type names against the executing assembly, ignoring the assembly name stored
 * in the stream, and returns null when either name is empty.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

public sealed class VersionDeserializationBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName)) 
        {
            assemblyName = Assembly.GetExecutingAssembly().FullName; 

            return Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
        }

        return null;
    }
}
