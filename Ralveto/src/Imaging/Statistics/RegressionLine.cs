/*
 * Holds a straight line y = Slope·x + Intercept that can be evaluated, printed and compared.
 */
namespace Ralveto.Imaging.Statistics
{
    public class RegressionLine
    {
        public RegressionLine(float m, float b)
        {
            Slope = m;
            Intercept = b;
        }

        public float Intercept { get; set; }
        public float Slope { get; set; }

        public float Value(float x)
        {
            return (Slope * x + Intercept);
        }

        public bool IsValid
        {
            get
            {
                // A zero slope counts as invalid, even though Value still evaluates such a line.
                if (Slope != 0)
                    return true;

                else return false;
            }
        }

        public override string ToString()
        {
            // Adds an explicit plus for a non-negative intercept: slope 2 with intercept 3 prints
            // "y = 2x +3", and with −1 it prints "y = 2x -1".
            string sign = Intercept >= 0 ? '+' + Intercept.ToString() : Intercept.ToString();
            return string.Format("y = {0}x {1}", Slope, sign);
        }

        public override bool Equals(object obj)
        {
            RegressionLine tmp = obj as RegressionLine;

            if (tmp == null)
                return false;

            // Compares both properties as exact floats; null or an object of another type is
            // unequal.
            if (this.Intercept == tmp.Intercept && this.Slope == tmp.Slope)
                return true;

            return false;
        }
    }
}
