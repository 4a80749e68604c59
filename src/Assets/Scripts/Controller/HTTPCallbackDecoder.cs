/*
 * Hands an HTTP reply to its callback, either as parsed JSON or as a protobuf message of the given
 * type; the unused argument is null.
 */
using System;
using System.IO;
using ProtoBuf;

public class HTTPCallbackDecoder : CSharpSingleton<HTTPCallbackDecoder>
{
    public void JsonDecode(HTTPCallback callback, HTTPOperation operation)
    {
        var json = operation.GetJsonData();
        if (callback != null)
        {
            callback(json, null);
        }
    }

    public void ProtoDecode(HTTPCallback callback, HTTPOperation operation, Type messageType)
    {
        using (var stream = new MemoryStream(operation.bytes))
        {
            // The message is stored on the operation before the callback check, so protoData is
            // set even when there is no callback.
            operation.protoData = Serializer.NonGeneric.Deserialize(messageType, stream);
        }
        if (callback != null)
        {
            callback(null, operation.protoData);
        }
    }
}
