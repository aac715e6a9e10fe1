using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Ralveto.Data;
using Xunit;

namespace Program.Tests
{
    public class RalvetoRegisterDbTests
    {
        // Two types: an FPGA one and a sensor gain type with a dictionary and a write
        // pre-condition that ORs 2 into the FPGA register.
        private const string Db = @"<RegistersDB>
  <Type><TypeID>1</TypeID><Description>FPGA control</Description><IsFicticial>false</IsFicticial></Type>
  <Type><TypeID>2</TypeID><Description>Gain</Description><IsSensorRegister>true</IsSensorRegister><IsFicticial>false</IsFicticial><SensorID>1</SensorID><Segment>3</Segment><WritePreConditionID>1</WritePreConditionID></Type>
  <Register><RegisterID>1</RegisterID><Address>16</Address><Value>1</Value><IsReadOnly>false</IsReadOnly><TypeID>1</TypeID><Precedence>0</Precedence></Register>
  <Register><RegisterID>2</RegisterID><Address>32</Address><Value>7</Value><IsReadOnly>false</IsReadOnly><TypeID>2</TypeID><Precedence>2</Precedence></Register>
  <Register><RegisterID>3</RegisterID><Address>33</Address><Value>9</Value><IsReadOnly>false</IsReadOnly><TypeID>2</TypeID><Precedence>1</Precedence></Register>
  <Dictionary><TypeID>2</TypeID><Value>7</Value><Translation>x7</Translation></Dictionary>
  <Operation><OperationID>1</OperationID><RegisterID>1</RegisterID><ShouldApplyOR>true</ShouldApplyOR><Value>2</Value></Operation>
</RegistersDB>";

        [Fact]
        public void LoadedDbBuildsTheWriteSequenceAndSurvivesSaveAndLoad()
        {
            var db = Loaded(Db);
            var gain = db.RegisterFile.Single(r => r.Address == 32);
            Assert.Equal("x7", ((IDbComplexType)gain.Type)[7]);
            Assert.True(((IDbComplexType)gain.Type).Contains(new KeyValuePair<uint, string>(7, "x7")));
            Assert.False(((IDbComplexType)gain.Type).Contains(new KeyValuePair<uint, string>(7, "x8")));
            Assert.Equal(new[] { "16=1", "16=3", "33=9", "32=7" }, Sequence(db));

            var ms = new MemoryStream();
            var writer = new StreamWriter(ms);
            db.Save(writer);
            writer.Flush();
            var again = Loaded(Encoding.UTF8.GetString(ms.ToArray()));
            Assert.Equal(Sequence(db), Sequence(again));
            Assert.Equal(3, again.RegisterFile.Single(r => r.Address == 32).Segment);
        }

        [Fact]
        public void BlankRegisterGetsItsOwnTypeAndDeletingItRemovesBoth()
        {
            var db = Loaded(Db);
            var blank = db.GetBlankRegister();
            blank.Precedence = 5;
            blank.Description = "new";
            Assert.True(blank.IsGUIEditable);
            Assert.False(db.RegisterFile.Single(r => r.Address == 32).IsGUIEditable);
            Assert.Equal(4, db.RegisterFile.Count());
            // The blank type is fictitious, so it is never written to the device.
            Assert.Equal(4, Sequence(db).Length);

            db.DeleteRow(3);
            Assert.Equal(3, db.RegisterFile.Count());
        }

        [Fact]
        public void DeletingTheReferralDropsTheConditionButKeepsTheOtherType()
        {
            var db = Loaded(Db);
            db.DeleteRow(0);
            Assert.Equal(new[] { "33=9", "32=7" }, Sequence(db));
        }

        [Fact]
        public void ConditionWithoutOrAndsItsValueIntoTheReferral()
        {
            // The gain type's four conditions AND 3 into the FPGA register's 1.
            var db = Loaded(Db.Replace("<ShouldApplyOR>true</ShouldApplyOR><Value>2</Value>", "<ShouldApplyOR>false</ShouldApplyOR><Value>3</Value>")
                .Replace("<WritePreConditionID>1</WritePreConditionID>", "<WritePreConditionID>1</WritePreConditionID><WritePostConditionID>1</WritePostConditionID><ReadPreConditionID>1</ReadPreConditionID><ReadPostConditionID>1</ReadPostConditionID>"));
            Assert.Equal(new[] { "16=1", "16=1", "33=9", "32=7", "16=1" }, Sequence(db));

            var device = new Device();
            int readBack;
            Assert.True(Db2ProtocolTranslator.Singleton.ExecuteReadTransaction(device, device, db.RegisterFile.Single(r => r.Address == 32), out readBack));
            Assert.Equal(new[] { "16=1", "read 32", "16=1" }, device.Log);
        }

        [Fact]
        public void FileThatFailsTheSchemaIsRefusedAndLeavesTheDbEmpty()
        {
            var db = Loaded(Db);
            // A register of a missing type.
            Assert.ThrowsAny<Exception>(() => db.Load(Reader(Db.Replace("<TypeID>2</TypeID><Precedence>2", "<TypeID>9</TypeID><Precedence>2"))));
            Assert.Empty(db.RegisterFile);
        }

        private class Device : Db2ProtocolTranslator.IReadCommand, Db2ProtocolTranslator.IWriteCommand
        {
            public List<string> Log = new List<string>();

            public bool Execute(RegisterPayload register, out int readBack)
            {
                Log.Add("read " + register.Address);
                readBack = 0;
                return true;
            }

            public void Execute(IEnumerable<RegisterPayload> regLst)
            {
                Log.AddRange(regLst.Select(p => p.Address + "=" + p.Value));
            }
        }

        private static XMLDataProvider Loaded(string xml)
        {
            var db = new XMLDataProvider();
            db.Load(Reader(xml));
            return db;
        }

        private static StreamReader Reader(string xml)
        {
            return new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        private static string[] Sequence(XMLDataProvider db)
        {
            return Db2ProtocolTranslator.Singleton.BuildWriteSequence(db.RegisterFile)
                .Select(p => p.Address + "=" + p.Value).ToArray();
        }
    }
}
