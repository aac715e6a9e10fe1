/*
 * Holds one adjustment outcome: an integer value, a double setpoint and a score.
 */
namespace SensorTestFramework.TestSystem.TestUnits {
    public interface ITapAdjustResult {
        int Value { get; set; }
        double Setpoint { get; set; }

        Score Score { get; set; }
    }
}
