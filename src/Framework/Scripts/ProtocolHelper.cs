/*
 * Wraps protobuf-net serialization and produces an indented text dump of protobuf messages.
 * Deserialize and Serialize convert between byte arrays and messages, and Copy makes a deep copy
 * by running a message through both. ToString walks a message by reflection through PrintObject
 * and PrintIndent, writing into one static StringBuilder that is cleared at the start of each
 * call, so a result must be taken before the next ToString call begins. Each method can be taken
 * over by Lua through its __Hitfix0_ field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using ProtoBuf;
using XLua;

public class ProtocolHelper
{
    private static StringBuilder s_stringBuilderCache = new StringBuilder(4096);
    
    [CSharpCallLua]
    private static LuaFunction __Hitfix0_Deserialize = null;
	private static LuaFunction __Hitfix0_Copy = null;
    
	public static T Deserialize<T>( byte[] bytes )
    {
        if (__Hitfix0_Deserialize != null)
        {
            // Generic calls go through the LuaFunction session API: push the argument, invoke
            // expecting one result, then read that result back as T.
            __Hitfix0_Deserialize.InvokeSessionStart();
            __Hitfix0_Deserialize.InParam<byte[]>(bytes);
            __Hitfix0_Deserialize.Invoke(1);
            return __Hitfix0_Deserialize.InvokeSessionEndWithResult<T>();
        }
        // Null input returns default(T), which is null for message classes.
        if (null != bytes)
        {
            var memoryStream = new MemoryStream( bytes );
            return Serializer.Deserialize<T>( memoryStream );
        }

        return default(T);
    }

    [CSharpCallLua]
    private static Func<IExtensible, byte[]> __Hitfix0_Serialize = null;
	public static byte[] Serialize( IExtensible message )
    {
        if (__Hitfix0_Serialize != null)
        {
            return __Hitfix0_Serialize(message);
        }
        // A null message gives null bytes, so Copy of null passes through Deserialize and returns
        // default(T).
        if( null == message )
            return null;

        using( var memoryStream = new MemoryStream() )
        {
            Serializer.Serialize( memoryStream, message );
            return memoryStream.ToArray();
        }
    }

    /// <summary>
    /// The copy holds only what protobuf serializes, so properties outside the message contract are
    /// not carried over.
    /// </summary>
    public static T Copy<T>( T source ) where T : IExtensible
    {
        if (__Hitfix0_Copy != null)
        {
            __Hitfix0_Copy.InvokeSessionStart();
            __Hitfix0_Copy.InParam<T>(source);
            __Hitfix0_Copy.Invoke(1);
            return __Hitfix0_Copy.InvokeSessionEndWithResult<T>();
        }
        var bytes = Serialize( source );
        var copy = Deserialize<T>( bytes );
        return copy;
    }

    [CSharpCallLua]
    private static Func<Type, object, int, string> __Hitfix0_ToString = null;
	
	public static string ToString(Type type, object instance, int rootIndentLevel = 0)
    {
        if (__Hitfix0_ToString != null)
        {
            return __Hitfix0_ToString(type, instance, rootIndentLevel);
        }
        // Resets the shared buffer. Without this step, output from earlier calls would be
        // prepended to the result.
        s_stringBuilderCache.Length = 0;
        // Only the first line gets the root indent here. Nested lines are indented inside
        // PrintObject.
        PrintIndent(s_stringBuilderCache, rootIndentLevel);
        PrintObject(type, instance, s_stringBuilderCache, rootIndentLevel);
        return s_stringBuilderCache.ToString();
    }

    [CSharpCallLua]
    private static Func<StringBuilder, int, StringBuilder> __Hitfix0_PrintIndent = null;
	
	/// <summary>
	/// Appends two spaces per level (level 2 gives four spaces) and returns the builder so callers
	/// can chain Append calls.
	/// </summary>
	private static StringBuilder PrintIndent(StringBuilder builder, int indentLevel)
    {
        if (__Hitfix0_PrintIndent != null)
        {
            return __Hitfix0_PrintIndent(builder, indentLevel);
        }
        for (int i = 0; i < indentLevel; i++)
        {
            builder.Append("  ");
        }
        return builder;
    }

    [CSharpCallLua]
    private static Action<Type, object, StringBuilder, int> __Hitfix0_PrintObject = null;
	
	private static void PrintObject(Type type, object instance, StringBuilder builder, int indentLevel)
    {
        if (__Hitfix0_PrintObject != null)
        {
            __Hitfix0_PrintObject(type, instance, builder, indentLevel);
            return;
        }
        // Messages print as braces around one "Name:value" line per public property of the given
        // type, with nested values one level deeper.
        if (instance is IExtensible)
        {
            builder.Append("{").AppendLine();
            foreach (var property in type.GetProperties())
            {
                var propertyType = property.PropertyType;
                var propertyValue = property.GetValue(instance, null);
                PrintIndent(builder, indentLevel + 1).Append(property.Name).Append(":");
                PrintObject(propertyType, propertyValue, builder, indentLevel + 1);
            }
            PrintIndent(builder, indentLevel).Append("}").AppendLine();
        }
        else if (instance is IList)
        {
            builder.Append("[").AppendLine();
            var list = instance as IList;
            for (int i = 0; i < list.Count; i++)
            {
                PrintIndent(builder, indentLevel + 1).AppendFormat("[{0}]:", i);
                // Elements are printed using their runtime type, because the list gives no
                // declared element type. Each line is prefixed with its index, e.g. "[0]:".
                PrintObject(list[i].GetType(), list[i], builder, indentLevel + 1);
            }
            PrintIndent(builder, indentLevel).Append("]").AppendLine();
        }
        else
        {
            // Scalars use their own ToString. A null value appends nothing, leaving the "name:"
            // line empty.
            builder.Append(instance).AppendLine();
        }
    }
}
