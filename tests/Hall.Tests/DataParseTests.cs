/*
 * Checks the binary layout of wire messages in DataParse: a round trip through bytes keeps each
 * field, the byte length equals the packed struct size, input that is too short is filled with
 * zeros, and a list body yields only whole records.
 */
using System.Text;
using Xunit;

// The wire layout every B/Z/W and game message goes through.
public class DataParseTests
{
    [Fact]
    public void StructWithFixedArraysSurvivesRoundTripAtPackedSize()
    {
        SGameBaseInfo info = new SGameBaseInfo(0);
        info.iDeskPeople = 6;
        info.lRoomRule = 0x1000;
        info.bCanTalk = 1;
        info.iShowRoomTab = -7;
        Encoding.Unicode.GetBytes("捕鱼").CopyTo(info.szGameName, 0);
        info.money[599] = 9;

        byte[] bytes = DataParse.StructToBytes(info);
        SGameBaseInfo back = DataParse.BytesToStruct<SGameBaseInfo>(bytes);

        // The serialized length is the packed size with no padding, and GetStructLength must
        // report the same 1485.
        Assert.Equal(1485, bytes.Length);
        Assert.Equal(bytes.Length, DataParse.GetStructLength<SGameBaseInfo>());
        Assert.Equal(6, back.iDeskPeople);
        Assert.Equal(0x1000u, back.lRoomRule);
        Assert.Equal(-7, back.iShowRoomTab);
        // The fixed arrays come back complete, from the UTF-16 name at the start to the last money
        // slot at index 599.
        Assert.Equal(info.szGameName, back.szGameName);
        Assert.Equal(9, back.money[599]);
    }

    [Fact]
    public void ShortFieldIsPackedAndShortInputIsZeroFilled()
    {
        TAG_BOARDCAST msg = new TAG_BOARDCAST();
        msg.iLength = 12;
        msg.iAreaID = 3;

        byte[] bytes = DataParse.StructToBytes(msg);
        TAG_BOARDCAST back = DataParse.BytesToStruct<TAG_BOARDCAST>(bytes);
        // Four bytes fill only the first field: 5 in little-endian lands in nPropID, and every
        // later field stays zero.
        TAG_BOARDCAST cut = DataParse.BytesToStruct<TAG_BOARDCAST>(new byte[] { 5, 0, 0, 0 });

        // The packed size is 306, and the fixed name array keeps its 32 elements even though it
        // was never set.
        Assert.Equal(306, bytes.Length);
        Assert.Equal(3, back.iAreaID);
        Assert.Equal(32, back.szUserName.Length);
        Assert.Equal(5, cut.nPropID);
        Assert.Equal(0, cut.iAreaID);
    }

    [Fact]
    public void ListBodyParsesWholeRecordsOnly()
    {
        MSG_GR_RS_RANKING first = new MSG_GR_RS_RANKING { nRank = 1, nValue = 1L << 40 };
        MSG_GR_RS_RANKING second = new MSG_GR_RS_RANKING { nRank = 2, iWalletMoney = 500 };
        byte[] one = DataParse.StructToBytes(first);
        byte[] two = DataParse.StructToBytes(second);
        // Ten spare bytes follow the two 184-byte records, fewer than one record, so the parser
        // must leave them out.
        byte[] body = new byte[one.Length + two.Length + 10];
        one.CopyTo(body, 0);
        two.CopyTo(body, one.Length);

        var list = DataParse.ByteListToStructList<MSG_GR_RS_RANKING>(body);

        Assert.Equal(184, one.Length);
        Assert.Equal(2, list.Count);
        // The 64-bit nValue of 1 << 40 survives, which means the field is not cut to 32 bits.
        Assert.Equal(1L << 40, list[0].nValue);
        Assert.Equal(500, list[1].iWalletMoney);
    }
}
