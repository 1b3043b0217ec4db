/*
 * Numbers the kinds of value a property can hold: scalar kinds run from 0 to 20 and array kinds
 * from 1025 to 1044.
 */
namespace Multiplayer
{
    /// <summary>
    /// The platform's property-value types, as IPropertyValue.Type reports them.
    /// </summary>
    public enum PropertyType
    {
        Empty = 0,
        UInt8 = 1,
        Int16 = 2,
        UInt16 = 3,
        Int32 = 4,
        UInt32 = 5,
        Int64 = 6,
        UInt64 = 7,
        Single = 8,
        Double = 9,
        Char16 = 10,
        Boolean = 11,
        String = 12,
        Inspectable = 13,
        DateTime = 14,
        TimeSpan = 15,
        Guid = 16,
        Point = 17,
        Size = 18,
        Rect = 19,
        OtherType = 20,
        /// <summary>
        /// Each array kind is its scalar kind plus 1024: Int32 is 4, so Int32Array is 1028, and
        /// OtherType at 20 gives 1044. Empty has no array kind.
        /// </summary>
        UInt8Array = 1025,
        Int16Array = 1026,
        UInt16Array = 1027,
        Int32Array = 1028,
        UInt32Array = 1029,
        Int64Array = 1030,
        UInt64Array = 1031,
        SingleArray = 1032,
        DoubleArray = 1033,
        Char16Array = 1034,
        BooleanArray = 1035,
        StringArray = 1036,
        InspectableArray = 1037,
        DateTimeArray = 1038,
        TimeSpanArray = 1039,
        GuidArray = 1040,
        PointArray = 1041,
        SizeArray = 1042,
        RectArray = 1043,
        OtherTypeArray = 1044
    }
}
