/*
 * Contracts for packing to and unpacking from a byte buffer, returning an error code.
 */
namespace GCloudTdr
{
	public interface IPackable
	{
		TdrError.ErrorType packTLV(ref byte[] buffer, int size, ref int used, bool useVarInt);
	}
	public interface IUnpackable
	{
		TdrError.ErrorType unpackTLV(ref byte[] buffer, int size, ref int used);
	}
}
