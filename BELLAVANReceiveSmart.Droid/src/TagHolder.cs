/*
 * Wraps any .NET value in a Java object so it can be stored in an Android view's Tag.
 */
using Java.Lang;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
    public class TagHolder<T> : Object
    {
        public T Data { get; set; }

        public TagHolder(T data)
        {
            Data = data;
        }
    }
}
