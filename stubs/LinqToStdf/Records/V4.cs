// Stand-in for the LinqToStdf library's STDF V4 records: only the fields the program sets are
// properties; the other fields up to the last of them are written with the spec's "missing" values.
using System;

namespace LinqToStdf.Records.V4
{
    /// <summary>FAR (0,10): File Attributes Record.</summary>
    public sealed class Far : StdfRecord
    {
        public byte CpuType { get; set; }
        public byte StdfVersion { get; set; }

        internal override void Write(RecordWriter w) => w.Start(0, 10).U1(CpuType).U1(StdfVersion);
    }

    /// <summary>ATR (0,20): Audit Trail Record.</summary>
    public sealed class Atr : StdfRecord
    {
        public DateTime? ModifiedTime { get; set; }
        public string CommandLine { get; set; }

        internal override void Write(RecordWriter w) => w.Start(0, 20).Time(ModifiedTime).Cn(CommandLine);
    }

    /// <summary>MIR (1,10): Master Information Record, written up to SERL_NUM.</summary>
    public sealed class Mir : StdfRecord
    {
        public DateTime? SetupTime { get; set; }
        public DateTime? StartTime { get; set; }
        public byte StationNumber { get; set; }
        public string ModeCode { get; set; }
        public string RetestCode { get; set; }
        public string LotId { get; set; }
        public string PartType { get; set; }
        public string NodeName { get; set; }
        public string TesterType { get; set; }
        public string JobName { get; set; }
        public string OperatorName { get; set; }
        public string ExecType { get; set; }
        public string ExecVersion { get; set; }
        /// <summary>C*3: longer codes are cut to three characters.</summary>
        public string TestCode { get; set; }
        public string TestTemperature { get; set; }
        public string UserText { get; set; }
        public string AuxiliaryFile { get; set; }
        public string PackageType { get; set; }
        public string FamilyId { get; set; }
        public string DateCode { get; set; }
        public string FacilityId { get; set; }
        public string FloorId { get; set; }
        public string ProcessId { get; set; }
        public string OperationFrequency { get; set; }
        public string SpecificationName { get; set; }
        public string SpecificationVersion { get; set; }
        public string FlowId { get; set; }
        public string SetupId { get; set; }
        public string SerialNumber { get; set; }

        internal override void Write(RecordWriter w) => w.Start(1, 10)
            .Time(SetupTime).Time(StartTime).U1(StationNumber).C(ModeCode, 1).C(RetestCode, 1)
            .C(null, 1).U2(ushort.MaxValue).C(null, 1)                              // PROT_COD, BURN_TIM, CMOD_COD
            .Cn(LotId).Cn(PartType).Cn(NodeName).Cn(TesterType).Cn(JobName)
            .Cn(null).Cn(null)                                                      // JOB_REV, SBLOT_ID
            .Cn(OperatorName).Cn(ExecType).Cn(ExecVersion).C(TestCode, 3).Cn(TestTemperature).Cn(UserText)
            .Cn(AuxiliaryFile).Cn(PackageType).Cn(FamilyId).Cn(DateCode).Cn(FacilityId).Cn(FloorId)
            .Cn(ProcessId).Cn(OperationFrequency).Cn(SpecificationName).Cn(SpecificationVersion)
            .Cn(FlowId).Cn(SetupId)
            .Cn(null).Cn(null).Cn(null)                                             // DSGN_REV, ENG_ID, ROM_COD
            .Cn(SerialNumber);
    }

    /// <summary>PIR (5,10): Part Information Record.</summary>
    public sealed class Pir : StdfRecord
    {
        public byte HeadNumber { get; set; }
        public byte SiteNumber { get; set; }

        internal override void Write(RecordWriter w) => w.Start(5, 10).U1(HeadNumber).U1(SiteNumber);
    }

    /// <summary>PTR (15,10): Parametric Test Record, written up to C_RESFMT.</summary>
    public sealed class Ptr : StdfRecord
    {
        public uint TestNumber { get; set; }
        public byte HeadNumber { get; set; }
        public byte SiteNumber { get; set; }
        public byte TestFlags { get; set; }
        public float Result { get; set; }
        public string TestText { get; set; }
        /// <summary>OPT_FLAG; when not set, bit 1 only (all optional data valid).</summary>
        public byte? OptionalFlags { get; set; }
        public sbyte? ResultScalingExponent { get; set; }
        public float? LowLimit { get; set; }
        public float? HighLimit { get; set; }
        public string Units { get; set; }
        public string ResultFormatString { get; set; }

        internal override void Write(RecordWriter w) => w.Start(15, 10)
            .U4(TestNumber).U1(HeadNumber).U1(SiteNumber).U1(TestFlags).U1(0).R4(Result)   // PARM_FLG 0
            .Cn(TestText).Cn(null)                                                  // ALARM_ID
            .U1(OptionalFlags ?? 0b10).I1(ResultScalingExponent ?? 0).I1(0).I1(0)   // LLM_SCAL, HLM_SCAL
            .R4(LowLimit ?? 0).R4(HighLimit ?? 0).Cn(Units).Cn(ResultFormatString);
    }

    /// <summary>FTR (15,20): Functional Test Record, written up to RSLT_TXT with no vector data.</summary>
    public sealed class Ftr : StdfRecord
    {
        public uint TestNumber { get; set; }
        public byte HeadNumber { get; set; }
        public byte SiteNumber { get; set; }
        public byte TestFlags { get; set; }
        public string TestText { get; set; }
        public string ResultText { get; set; }

        internal override void Write(RecordWriter w) => w.Start(15, 20)
            .U4(TestNumber).U1(HeadNumber).U1(SiteNumber).U1(TestFlags)
            .U1(0xFF).U4(0).U4(0).U4(0).U4(0).I4(0).I4(0).I2(0)                   // OPT_FLAG: counts and addresses invalid
            .U2(0).U2(0).U2(0)                                                      // RTN_ICNT, PGM_ICNT, FAIL_PIN: empty
            .Cn(null).Cn(null).Cn(null)                                             // VECT_NAM, TIME_SET, OP_CODE
            .Cn(TestText).Cn(null).Cn(null).Cn(ResultText);                         // ALARM_ID, PROG_TXT
    }

    /// <summary>PRR (5,20): Part Results Record, written up to PART_ID.</summary>
    public sealed class Prr : StdfRecord
    {
        public byte HeadNumber { get; set; }
        public byte SiteNumber { get; set; }
        /// <summary>PART_FLG; <see cref="Failed"/> sets its bit 3 as well.</summary>
        public byte PartFlag { get; set; }
        public bool Failed { get; set; }
        public ushort TestCount { get; set; }
        public ushort HardBin { get; set; }
        public ushort? SoftBin { get; set; }
        public uint TestTime { get; set; }
        public string PartId { get; set; }

        internal override void Write(RecordWriter w) => w.Start(5, 20)
            .U1(HeadNumber).U1(SiteNumber).U1((byte)(PartFlag | (Failed ? 0b1000 : 0)))
            .U2(TestCount).U2(HardBin).U2(SoftBin ?? ushort.MaxValue)
            .I2(short.MinValue).I2(short.MinValue)                                  // X_COORD, Y_COORD
            .U4(TestTime).Cn(PartId);
    }

    /// <summary>TSR (10,30): Test Synopsis Record; OPT_FLAG marks the statistics left null and the test time.</summary>
    public sealed class Tsr : StdfRecord
    {
        public byte HeadNumber { get; set; }
        public byte SiteNumber { get; set; }
        public uint TestNumber { get; set; }
        public string TestName { get; set; }
        public uint ExecutedCount { get; set; }
        public uint FailedCount { get; set; }
        public uint AlarmCount { get; set; }
        public float? TestMin { get; set; }
        public float? TestMax { get; set; }
        public float? TestSum { get; set; }
        public float? TestSumOfSquares { get; set; }

        internal override void Write(RecordWriter w) => w.Start(10, 30)
            .U1(HeadNumber).U1(SiteNumber).C(null, 1)                               // TEST_TYP
            .U4(TestNumber).U4(ExecutedCount).U4(FailedCount).U4(AlarmCount)
            .Cn(TestName).Cn(null).Cn(null)                                         // SEQ_NAME, TEST_LBL
            .U1((byte)(0b100 | (TestMin.HasValue ? 0 : 0b1) | (TestMax.HasValue ? 0 : 0b10)
                | (TestSum.HasValue ? 0 : 0b10000) | (TestSumOfSquares.HasValue ? 0 : 0b100000)))
            .R4(0).R4(TestMin ?? 0).R4(TestMax ?? 0).R4(TestSum ?? 0).R4(TestSumOfSquares ?? 0);
    }

    /// <summary>HBR (1,40) and SBR (1,50): a bin's count.</summary>
    public abstract class BinRecord : StdfRecord
    {
        private readonly byte subType;

        internal BinRecord(byte subType)
        {
            this.subType = subType;
        }

        public byte HeadNumber { get; set; }
        public byte SiteNumber { get; set; }
        public ushort BinNumber { get; set; }
        public uint BinCount { get; set; }
        public string BinPassFail { get; set; }
        public string BinName { get; set; }

        internal override void Write(RecordWriter w) => w.Start(1, subType)
            .U1(HeadNumber).U1(SiteNumber).U2(BinNumber).U4(BinCount).C(BinPassFail, 1).Cn(BinName);
    }

    /// <summary>HBR (1,40): Hardware Bin Record.</summary>
    public sealed class Hbr : BinRecord
    {
        public Hbr() : base(40) { }
    }

    /// <summary>SBR (1,50): Software Bin Record.</summary>
    public sealed class Sbr : BinRecord
    {
        public Sbr() : base(50) { }
    }

    /// <summary>PCR (1,30): Part Count Record, written up to GOOD_CNT.</summary>
    public sealed class Pcr : StdfRecord
    {
        public byte HeadNumber { get; set; }
        public byte SiteNumber { get; set; }
        public uint PartCount { get; set; }
        public uint RetestCount { get; set; }
        public uint AbortCount { get; set; }
        public uint GoodCount { get; set; }

        internal override void Write(RecordWriter w) => w.Start(1, 30)
            .U1(HeadNumber).U1(SiteNumber).U4(PartCount).U4(RetestCount).U4(AbortCount).U4(GoodCount);
    }

    /// <summary>MRR (1,20): Master Results Record, FINISH_T only.</summary>
    public sealed class Mrr : StdfRecord
    {
        public DateTime? FinishTime { get; set; }

        internal override void Write(RecordWriter w) => w.Start(1, 20).Time(FinishTime);
    }
}
