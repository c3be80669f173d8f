/*
 * Reads Marshal.SizeOf(T) bytes and turns them into a T. It pins the buffer so
 * Marshal.PtrToStructure can copy from its address using T's marshaling layout.
 */
namespace System.IO
{
    public static class BinaryReaderExtension
    {
        public static T ReadStruct<T>(this BinaryReader reader)
            where T : struct
        {
            byte[] bytes = reader.ReadBytes(System.Runtime.InteropServices.Marshal.SizeOf(typeof(T)));

            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(bytes, System.Runtime.InteropServices.GCHandleType.Pinned);

            try
            {
                return (T)System.Runtime.InteropServices.Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                // Freeing in finally releases the pin even when PtrToStructure throws.
                handle.Free();
            }
        }
    }
}
