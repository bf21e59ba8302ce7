/*
 * Round-trips the request items and OPC parameters through XmlHelper's XML and JSON helpers and
 * through BinaryFormatter. Each test builds objects, serializes them, reads them back and compares
 * them field by field. The tests also check that malformed input comes back as null instead of
 * throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using IRRInet.Common;
using Xunit;

namespace SYTAREX.Common.Tests
{
    public class XmlHelperTests
    {
        [Fact]
        public void DerivedRequestItemsRoundTripThroughTheirBaseType()
        {
            var read = new IRRInetTableReadDataItem { Table = 3 };
            read.Rows.Add(1);
            var write = new IRRInetTableWriteDataItem { Table = 4, UpdateCRC = true };
            var row = new IRRInetFieldData(4, 2);
            row.SetData(new Dictionary<byte, object> { { 1, 10 }, { 2, "on" } });
            // The second SetData supplies only column 2, yet the asserts expect column 1 to keep
            // 10 while column 2 becomes "off", so SetData merges by column key instead of
            // replacing the whole map.
            row.SetData(new Dictionary<byte, object> { { 2, "off" } });
            write.Items.Add(row);
            // The list is typed by the base IRRInetDataItem, so the XML must record each element's
            // concrete type for the IsType asserts below to find the three derived classes again.
            var items = new List<IRRInetDataItem> { read, write, new IRRInetSendCommandDataItem { CommandId = 9 } };

            var back = XmlHelper.DeserializeFromXML<List<IRRInetDataItem>>(XmlHelper.SerializeToXML(items));

            Assert.Equal(3, back.Count);
            var readBack = Assert.IsType<IRRInetTableReadDataItem>(back[0]);
            // ItemType is never assigned in this test, so ReadTable here, and SendCommand below,
            // come from the derived type itself.
            Assert.Equal(IRRInetDataItemType.ReadTable, readBack.ItemType);
            Assert.Equal(new List<byte> { 1 }, readBack.Rows);
            var writeBack = Assert.IsType<IRRInetTableWriteDataItem>(back[1]);
            Assert.True(writeBack.UpdateCRC);
            Assert.Equal(10, writeBack.Items[0].ColumnData[1]);
            Assert.Equal("off", writeBack.Items[0].ColumnData[2]);
            Assert.Equal(IRRInetDataItemType.SendCommand, Assert.IsType<IRRInetSendCommandDataItem>(back[2]).ItemType);
        }

        [Fact]
        public void TableWriteItemKeepsItsRowsThroughBinarySerialization()
        {
            var write = new IRRInetTableWriteDataItem { Table = 4 };
            var row = new IRRInetFieldData(4, 2);
            row.SetData(new Dictionary<byte, object> { { 1, 10 } });
            write.Items.Add(row);
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();

            formatter.Serialize(stream, write);
            // Without rewinding to 0, Deserialize would start reading at the end of what Serialize
            // just wrote.
            stream.Position = 0;
            var back = (IRRInetTableWriteDataItem)formatter.Deserialize(stream);

            Assert.Equal(10, Assert.Single(back.Items).ColumnData[1]);
        }

        [Fact]
        public void OpcParametersRoundTripAsJsonAndXmlAndBadInputGivesNull()
        {
            var opc = new OpcParameters { ServerAddress = "localhost", ServerPort = 4840, UserName = "op", UserPassword = "pw" };

            // GetSerialized and Get are the JSON path; the password is compared too, so it is
            // carried through rather than dropped.
            var fromJson = OpcParameters.Get(opc.GetSerialized());
            Assert.Equal("localhost", fromJson.ServerAddress);
            Assert.Equal(4840, fromJson.ServerPort);
            Assert.Equal("pw", fromJson.UserPassword);

            var fromXml = XmlHelper.FromXml<OpcParameters>(XmlHelper.ToXml(opc));
            Assert.Equal("op", fromXml.UserName);
            Assert.Equal(4840, fromXml.ServerPort);

            // Three kinds of bad input each give null: broken JSON, well-formed XML whose root is
            // not a list, and text that is not XML at all.
            Assert.Null(OpcParameters.Get("{not json"));
            Assert.Null(XmlHelper.DeserializeFromXML<List<IRRInetDataItem>>("<not-a-list/>"));
            Assert.Null(XmlHelper.FromXml<OpcParameters>("not xml"));
        }

        [Fact]
        public void MapWithANumberBeyondIntKeepsEveryValue()
        {
            // 5000000000 is above Int32.MaxValue (2147483647), so the map must hold it as a long,
            // while boxed 42 only equals an int; a map forcing one numeric type for both would
            // fail one of the asserts.
            var map = XmlHelper.DeserializeMapObject("{\"id\":42,\"ticks\":5000000000,\"ip\":\"10.0.0.1\"}");

            Assert.Equal(42, map["id"]);
            Assert.Equal(5000000000L, map["ticks"]);
            Assert.Equal("10.0.0.1", map["ip"]);
        }
    }
}
