/*
 * Holds one register access: its address, the value, the sensor and segment it belongs to, and
 * whether it is a sensor register or an FPGA register. ToString shows only the kind and the
 * address.
 */
using Ralveto.Drivers.Grabbers;

namespace Ralveto.Data
{
  public class RegisterPayload : IRegisterPayload
  {
    public int SensorID { get; set; }
    public int Segment { get; set; }
    public int Address { get; set; }
    public int Value { get; set; }
    public bool IsSensorRegister { get; set; }

    public RegisterPayload() { }

    /// <summary>
    /// Segment is left at its default of 0. Use the five-argument overload when a segment is
    /// needed.
    /// </summary>
    public RegisterPayload(int address, bool isSensorRegister, int sensorId, int value)
    {
      this.Address = address;
      this.IsSensorRegister = isSensorRegister;
      this.SensorID = sensorId;
      this.Value = value;
    }

    public RegisterPayload(int address, bool isSensorRegister, int segment, int sensorId, int value)
    {
      this.Address = address;
      this.IsSensorRegister = isSensorRegister;
      this.Segment = segment;
      this.SensorID = sensorId;
      this.Value = value;
    }

    public override string ToString()
    {
      if (IsSensorRegister)
      {
        // The X4 format pads to at least four upper-case hex digits. For example, Address 26
        // becomes "Sensor Reg. 0x001A".
        return string.Format( "Sensor Reg. 0x{0:X4}", Address );
      }
      return string.Format( "FPGA Reg. 0x{0:X4}", Address );
    }
  }
}
