/*
 * Converts message structs to and from bytes with its own layout: fields in declaration order, no
 * padding, little-endian, each fixed array taking as many elements as its length attribute, and
 * nested structs written inline; StructLayout is not consulted. GetSlots reflects each type once
 * into an ordered field list, and GetLength sums sizes from that list. Both cache per type, and
 * Write and Read walk the same list, so GetStructLength matches the bytes StructToBytes writes and
 * BytesToStruct consumes. CutMessages and ReceiveData split a received stream at the size held in
 * each message head.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// 消息结构体和字节流互转：按字段声明顺序、紧凑排列（Pack=1）、小端；
/// 数组字段按 [MyType(n)] 或 [MarshalAs(SizeConst=n)] 的元素个数读写，没有长度的数组不参与；嵌套结构体直接展开。
/// </summary>
public static class DataParse
{
    /// <summary>
    /// One serialized field. Count of 0 or more marks a fixed array of that many elements.
    /// </summary>
    class FieldSlot
    {
        public FieldInfo Field;
        public int Count = -1;      //数组元素个数，-1 表示不是数组
    }

    /// <summary>
    /// Per-type caches filled on first use, so each type's slot list and length are computed once
    /// and reused by every later call.
    /// </summary>
    static readonly Dictionary<Type, FieldSlot[]> slotCache = new Dictionary<Type, FieldSlot[]>();
    static readonly Dictionary<Type, int> lengthCache = new Dictionary<Type, int>();

    /// <summary>
    /// 拆出消息头：返回前 headLength 个字节，其余的放到 mainMsg
    /// </summary>
    public static byte[] ReceiveData(byte[] msgData, out byte[] mainMsg, int headLength)
    {
        byte[] head = new byte[headLength];
        // If msgData is shorter than headLength, the head keeps zeros after the bytes that were
        // copied.
        Array.Copy(msgData, head, Math.Min(headLength, msgData.Length));
        mainMsg = new byte[Math.Max(0, msgData.Length - headLength)];
        Array.Copy(msgData, headLength, mainMsg, 0, mainMsg.Length);
        return head;
    }

    /// <summary>
    /// 接在上次剩下的数据 rest 后面，按每个消息头开头的 dwMessageSize 切出完整的消息；不够一条的留在 rest。
    /// 长度小于消息头的按一个消息头切下，不会原地打转
    /// </summary>
    public static List<byte[]> CutMessages(ref byte[] rest, byte[] received, int headLength)
    {
        // The leftover from the previous call goes first, so a message split across two receives
        // is joined back together.
        byte[] data = new byte[rest.Length + received.Length];
        rest.CopyTo(data, 0);
        received.CopyTo(data, rest.Length);
        List<byte[]> messages = new List<byte[]>();
        // Example with headLength 24: 100 bytes whose first four bytes read 60 yield one 60-byte
        // message and leave 40 bytes. If those 40 bytes read 80, the loop stops and they become
        // rest.
        while (data.Length >= headLength && data.Length >= BitConverter.ToUInt32(data, 0))
        {
            // A head claiming fewer than headLength bytes, 0 included, still removes headLength
            // bytes; a size of 10 cuts 24.
            messages.Add(ReceiveData(data, out data, Math.Max(headLength, (int)BitConverter.ToUInt32(data, 0))));
        }
        // rest must be non-null on entry, because its Length is read first; start with an empty
        // array.
        rest = data;
        return messages;
    }

    public static void MemCpy(byte[] dest, byte[] src, int destOffset, int srcOffset, int length)
    {
        // Argument order differs from Array.Copy: the destination comes first, and the destination
        // offset comes before the source offset.
        Array.Copy(src, srcOffset, dest, destOffset, length);
    }

    public static int GetStructLength<T>() where T : struct
    {
        return GetLength(typeof(T));
    }

    public static byte[] StructToBytes<T>(T data) where T : struct
    {
        // BinaryWriter writes multi-byte values little-endian on every platform.
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        Write(writer, typeof(T), data);
        return stream.ToArray();
    }

    /// <summary>
    /// 字节不够时按 0 补齐，多余的忽略
    /// </summary>
    public static T BytesToStruct<T>(byte[] data) where T : struct
    {
        return (T)BytesToStruct(data, 0, typeof(T));
    }

    /// <summary>
    /// 连续排列的结构体数组，只取完整的记录
    /// </summary>
    public static List<T> ByteListToStructList<T>(byte[] data) where T : struct
    {
        List<T> list = new List<T>();
        int length = GetStructLength<T>();
        // The length > 0 check stops an endless loop for a type with no serialized fields.
        // Trailing bytes shorter than one record are dropped: over 40 bytes, the 12-byte
        // MSG_LEVEL_REWARDITEM gives three items and ignores the last 4 bytes.
        for (int offset = 0; length > 0 && offset + length <= data.Length; offset += length)
        {
            list.Add((T)BytesToStruct(data, offset, typeof(T)));
        }
        return list;
    }

    static object BytesToStruct(byte[] data, int offset, Type type)
    {
        byte[] buffer = new byte[GetLength(type)];
        // The buffer is one record long and starts zeroed, which is where the zero fill of short
        // input comes from.
        Array.Copy(data, offset, buffer, 0, Math.Max(0, Math.Min(buffer.Length, data.Length - offset)));
        return Read(new BinaryReader(new MemoryStream(buffer)), type);
    }

    static FieldSlot[] GetSlots(Type type)
    {
        FieldSlot[] slots;
        if (slotCache.TryGetValue(type, out slots))
        {
            return slots;
        }
        List<FieldSlot> list = new List<FieldSlot>();
        // Public and private instance fields both count; properties and static fields do not.
        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            FieldSlot slot = new FieldSlot { Field = field };
            if (field.FieldType.IsArray)
            {
                // MyType wins when both attributes are present. An array field with neither
                // attribute, or with SizeConst 0, is skipped, so its bytes are never written or
                // read and Read leaves it null.
                MyTypeAttribute myType = field.GetCustomAttribute<MyTypeAttribute>();
                MarshalAsAttribute marshalAs = field.GetCustomAttribute<MarshalAsAttribute>();
                if (myType != null)
                {
                    slot.Count = myType.Length;
                }
                else if (marshalAs != null && marshalAs.SizeConst > 0)
                {
                    slot.Count = marshalAs.SizeConst;
                }
                else
                {
                    continue;
                }
            }
            list.Add(slot);
        }
        // GetFields returns fields in no guaranteed order. Sorting by metadata token restores
        // declaration order, and the byte layout depends on that order.
        list.Sort((a, b) => a.Field.MetadataToken.CompareTo(b.Field.MetadataToken));
        slots = list.ToArray();
        slotCache[type] = slots;
        return slots;
    }

    static int GetLength(Type type)
    {
        int length;
        if (lengthCache.TryGetValue(type, out length))
        {
            return length;
        }
        if (type.IsEnum)
        {
            length = GetLength(Enum.GetUnderlyingType(type));
        }
        else if (type.IsPrimitive)
        {
            // bool and char are fixed at 1 and 2 bytes to match WritePrimitive and Read, because
            // Marshal.SizeOf reports marshaled sizes of 4 for bool and 1 for char.
            length = type == typeof(bool) ? 1 : type == typeof(char) ? 2 : Marshal.SizeOf(type);
        }
        else
        {
            foreach (FieldSlot slot in GetSlots(type))
            {
                // An array adds element size times Count; the uint[10] in ComRoomInfo adds 40.
                // Totals: MSG_LEVEL_REWARDITEM is 12 bytes and BCenterMsg 254.
                Type element = slot.Count >= 0 ? slot.Field.FieldType.GetElementType() : slot.Field.FieldType;
                length += GetLength(element) * (slot.Count < 0 ? 1 : slot.Count);
            }
        }
        lengthCache[type] = length;
        return length;
    }

    static void Write(BinaryWriter writer, Type type, object value)
    {
        if (type.IsEnum)
        {
            // An enum is written as its underlying integer, so an int-based enum takes 4 bytes.
            Write(writer, Enum.GetUnderlyingType(type), Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
        }
        else if (type.IsPrimitive)
        {
            WritePrimitive(writer, value);
        }
        else
        {
            foreach (FieldSlot slot in GetSlots(type))
            {
                object fieldValue = slot.Field.GetValue(value);
                if (slot.Count < 0)
                {
                    Write(writer, slot.Field.FieldType, fieldValue);
                    continue;
                }
                Type element = slot.Field.FieldType.GetElementType();
                Array array = fieldValue as Array;
                for (int i = 0; i < slot.Count; i++)
                {
                    // A null or short array is padded with default elements, and elements beyond
                    // Count are never written. A 32-byte array in a [MyType(50)] field gives its
                    // 32 bytes followed by 18 zeros.
                    object item = array != null && i < array.Length ? array.GetValue(i) : Activator.CreateInstance(element);
                    Write(writer, element, item);
                }
            }
        }
    }

    static void WritePrimitive(BinaryWriter writer, object value)
    {
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean: writer.Write((bool)value); break;
            case TypeCode.Byte: writer.Write((byte)value); break;
            case TypeCode.SByte: writer.Write((sbyte)value); break;
            // char goes out as a 2-byte UTF-16 unit instead of BinaryWriter's encoded char, so it
            // matches GetLength and Read.
            case TypeCode.Char: writer.Write((ushort)(char)value); break;
            case TypeCode.Int16: writer.Write((short)value); break;
            case TypeCode.UInt16: writer.Write((ushort)value); break;
            case TypeCode.Int32: writer.Write((int)value); break;
            case TypeCode.UInt32: writer.Write((uint)value); break;
            case TypeCode.Int64: writer.Write((long)value); break;
            case TypeCode.UInt64: writer.Write((ulong)value); break;
            case TypeCode.Single: writer.Write((float)value); break;
            case TypeCode.Double: writer.Write((double)value); break;
            // Primitive types with no case here, such as IntPtr, throw here and are not written.
            default: throw new NotSupportedException("DataParse: " + value.GetType());
        }
    }

    static object Read(BinaryReader reader, Type type)
    {
        if (type.IsEnum)
        {
            // The underlying integer is read and then boxed back as the enum type.
            return Enum.ToObject(type, Read(reader, Enum.GetUnderlyingType(type)));
        }
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean: return reader.ReadBoolean();
            case TypeCode.Byte: return reader.ReadByte();
            case TypeCode.SByte: return reader.ReadSByte();
            case TypeCode.Char: return (char)reader.ReadUInt16();
            case TypeCode.Int16: return reader.ReadInt16();
            case TypeCode.UInt16: return reader.ReadUInt16();
            case TypeCode.Int32: return reader.ReadInt32();
            case TypeCode.UInt32: return reader.ReadUInt32();
            case TypeCode.Int64: return reader.ReadInt64();
            case TypeCode.UInt64: return reader.ReadUInt64();
            case TypeCode.Single: return reader.ReadSingle();
            case TypeCode.Double: return reader.ReadDouble();
        }
        // A struct is created boxed, and SetValue fills that same box field by field, which is why
        // the box itself is returned.
        object result = Activator.CreateInstance(type);
        foreach (FieldSlot slot in GetSlots(type))
        {
            if (slot.Count < 0)
            {
                slot.Field.SetValue(result, Read(reader, slot.Field.FieldType));
                continue;
            }
            Type element = slot.Field.FieldType.GetElementType();
            // Each array field gets a new array of exactly Count elements, whatever a constructor
            // of the struct would allocate.
            Array array = Array.CreateInstance(element, slot.Count);
            for (int i = 0; i < slot.Count; i++)
            {
                array.SetValue(Read(reader, element), i);
            }
            slot.Field.SetValue(result, array);
        }
        return result;
    }
}
