// Stand-in for the save serializer's attributes (replacement of the game's save serializer).
using System;

/// <summary>
/// Marks a field the serializer writes even when it is not public, or when its type has
/// DoNotSerializePublic.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SerializeThis : Attribute
{
}

/// <summary>
/// On a type, the serializer writes only its fields marked SerializeThis.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class DoNotSerializePublic : Attribute
{
}
