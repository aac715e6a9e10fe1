/*
 * Converts database register descriptions into RegisterPayload values and hands them to
 * caller-supplied commands. Writes filter the registers, group them by type ID and send each
 * group, wrapped in its type's pre- and post-condition payloads, to an IWriteCommand as one lazily
 * built sequence. Reads bracket a single IReadCommand call with the type's read pre- and
 * post-condition writes, each sent through an IWriteCommand. Every condition payload targets its
 * referral register, with a value made by ORing or ANDing the referral's value with the
 * condition's value. Null Segment and SensorID become 0.
 */
using System.Collections.Generic;
using Ralveto.Drivers.Grabbers;
using System.Linq;
using System.Collections;

namespace Ralveto.Data
{
  /// <summary>
  /// Turns database register descriptions into ordered register payloads, surrounded by the type's
  /// pre- and post-condition writes.
  /// </summary>
  public class Db2ProtocolTranslator
  {
    private Db2ProtocolTranslator(){}
    /// <summary>
    /// Built once when the type initializes. The class has no other fields, so every caller shares
    /// this one stateless instance.
    /// </summary>
    static Db2ProtocolTranslator instance = new Db2ProtocolTranslator();
    public static Db2ProtocolTranslator Singleton { get { return instance; } }
    #region BuildWriteSequence
    public interface IWriteCommand
    {
      /// <summary>
      /// The sequence is an iterator, so enumerating it is what builds it, and enumerating it a
      /// second time rebuilds it from the source registers.
      /// </summary>
      void Execute(IEnumerable<RegisterPayload> regLst);
    }
    /// <summary>
    /// Groups registers by type ID rather than by reference, so equal types loaded as separate
    /// objects end up in the same group.
    /// </summary>
    class IDbTypeClassifier : IEqualityComparer<IDbType>
    {
      public bool Equals(IDbType x, IDbType y)
      {
        if (object.ReferenceEquals(x, y)) return true;
        if (x == null || y == null) return false;
        return x.ID == y.ID;
      }
      /// <summary>
      /// Equal IDs give equal hashes, which keeps this consistent with Equals for the GroupBy
      /// lookup.
      /// </summary>
      public int GetHashCode(IDbType obj)
      {
        return obj.ID;
      }
    }
    /// <summary>
    /// This is lazy; the sequence is built as cmd.Execute enumerates it. Fictitious types and
    /// read-only registers are skipped. Each type emits its pre-condition, its registers ordered by
    /// Precedence, then its post-condition.
    /// </summary>
    public IEnumerable<RegisterPayload> BuildWriteSequence(IEnumerable<IDbRegister> regLst)
    {
      // GroupBy emits groups in the order in which each type ID first appears in regLst, so types
      // are written in input order.
      IEnumerable<IGrouping<IDbType, IDbRegister>> seq = regLst.Where((IDbRegister reg) => { return !reg.Type.IsFicticial && !reg.IsReadOnly; })
                                                               .GroupBy((IDbRegister reg) => { return reg.Type; }, new IDbTypeClassifier());
      foreach (var group in seq)
      {
        if (group.Key.WritePreCondition != null)
        {
          // For example, a referral value of 0x0F with a condition value of 0x30 gives 0x3F when
          // ShouldApplyOR is set, and 0x00 when it is not.
          yield return new RegisterPayload
          {
            IsSensorRegister = group.Key.WritePreCondition.Referral.Type.IsSensorRegister,
            Segment = group.Key.WritePreCondition.Referral.Type.Segment ?? 0,
            SensorID = group.Key.WritePreCondition.Referral.Type.SensorID ?? 0,
            Address = (int)group.Key.WritePreCondition.Referral.Address,
            Value = (int)(group.Key.WritePreCondition.ShouldApplyOR ? group.Key.WritePreCondition.Referral.Value | group.Key.WritePreCondition.Value : group.Key.WritePreCondition.Referral.Value & group.Key.WritePreCondition.Value)
          };
        }
        // OrderBy is a stable sort, so registers with equal Precedence keep their input order.
        foreach (var reg in group.OrderBy((IDbRegister r) => { return r.Precedence; }) )//Precedence): sequencing the list of registers by deterministic property Precedence, oposed to positional Id)
        {
          yield return new RegisterPayload
          {
            IsSensorRegister = reg.Type.IsSensorRegister,
            Segment = reg.Type.Segment ?? 0,
            SensorID = reg.Type.SensorID ?? 0,
            Address = (int)reg.Address,
            Value = (int)reg.Value
          };
        }
        if (group.Key.WritePostCondition != null)
        {
          yield return new RegisterPayload
          {
            IsSensorRegister = group.Key.WritePostCondition.Referral.Type.IsSensorRegister,
            Segment = group.Key.WritePostCondition.Referral.Type.Segment ?? 0,
            SensorID = group.Key.WritePostCondition.Referral.Type.SensorID ?? 0,
            Address = (int)group.Key.WritePostCondition.Referral.Address,
            Value = (int)(group.Key.WritePostCondition.ShouldApplyOR ? group.Key.WritePostCondition.Referral.Value | group.Key.WritePostCondition.Value : group.Key.WritePostCondition.Referral.Value & group.Key.WritePostCondition.Value)
          };
        }
      }
    }
    public void ExecuteWriteTransaction(IWriteCommand cmd, IEnumerable<IDbRegister> registers)
    {
      var seq = BuildWriteSequence(registers);
      // Nothing is filtered or grouped until cmd enumerates seq, so any exception from that work
      // is raised inside cmd.Execute.
      cmd.Execute(seq);

    }
    public void ExecuteWriteTransaction (IWriteCommand cmd, IDbRegister register)
    {
      // The same filter applies to this single register. A read-only register, or one of a
      // fictitious type, yields an empty sequence, and cmd.Execute is still called with it.
      ExecuteWriteTransaction(cmd, new []{register});
    }
    #endregion
    #region ExecuteReadTransaction
    public interface IReadCommand
    {
      /// <summary>
      /// Returns whether the read succeeded and gives the value read through readBack.
      /// </summary>
      bool Execute(RegisterPayload register, out int readBack);
    }
    /// <summary>
    /// Writes the read pre-condition through selectCmd, reads the register, then writes the
    /// post-condition. The post-condition is written even when the read fails, and the read result
    /// is returned.
    /// </summary>
    public bool ExecuteReadTransaction(IReadCommand rdCmd, IWriteCommand selectCmd, IDbRegister register, out int readBack)
    {
      // Unlike the write path, this path does not check IsReadOnly or IsFicticial.
      if (register.Type.ReadPreCondition != null)
      {
        var regPayload = new RegisterPayload
        { 
          IsSensorRegister = register.Type.ReadPreCondition.Referral.Type.IsSensorRegister,
          SensorID = register.Type.ReadPreCondition.Referral.Type.SensorID ?? 0,
          Segment = register.Type.ReadPreCondition.Referral.Type.Segment ?? 0,
          Address = (int)register.Type.ReadPreCondition.Referral.Address,
          Value = (int)(register.Type.ReadPreCondition.ShouldApplyOR ? register.Type.ReadPreCondition.Referral.Value | register.Type.ReadPreCondition.Value : register.Type.ReadPreCondition.Referral.Value & register.Type.ReadPreCondition.Value)
        };
        // Each condition is sent as its own one-element write, separate from the read.
        selectCmd.Execute (new []{regPayload});
      }
      // The payload carries the register's stored Value along with its address.
      RegisterPayload regToRead = new RegisterPayload { IsSensorRegister = register.Type.IsSensorRegister, 
                                                        SensorID = register.Type.SensorID ?? 0, 
                                                        Segment = register.Type.Segment ?? 0, 
                                                        Address = (int)register.Address, 
                                                        Value = (int)register.Value };
      // The result is held in ret rather than returned at once, so the post-condition write below
      // still runs. If rdCmd.Execute throws, no post-condition is written.
      bool ret = rdCmd.Execute(regToRead, out readBack);
      if (register.Type.ReadPostCondition != null)
      {
        var regPostCondition = new RegisterPayload
        {
          IsSensorRegister = register.Type.ReadPostCondition.Referral.Type.IsSensorRegister,
          SensorID = register.Type.ReadPostCondition.Referral.Type.SensorID ?? 0,
          Segment = register.Type.ReadPostCondition.Referral.Type.Segment ?? 0,
          Address = (int)register.Type.ReadPostCondition.Referral.Address,
          Value = (int)(register.Type.ReadPostCondition.ShouldApplyOR ? register.Type.ReadPostCondition.Referral.Value | register.Type.ReadPostCondition.Value : register.Type.ReadPostCondition.Referral.Value & register.Type.ReadPostCondition.Value)
        };
        selectCmd.Execute(new []{regPostCondition});
      }
      // Only the read's own result is returned. Pre- and post-condition writes return nothing that
      // could change it.
      return ret;
    }
    #endregion
  }
}
