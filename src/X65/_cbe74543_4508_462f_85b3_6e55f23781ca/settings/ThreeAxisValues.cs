/*
 * Holds three axis settings as doubles and turns each one into a displayed force or torque. A
 * setting is floored to an index into an 18-entry kgf table: the push/pull table for X and Y, the
 * twist table for Z. The table value is then scaled to the static Conversion unit and formatted
 * with a matching unit label. Setting X, Y or Z raises that axis's change event, and
 * SetToDefaultForceMode writes all three axes through those setters from per-mode default tables.
 * Because Conversion is static, changing it alters converted values and labels for every instance
 * at once.
 */
using System;

namespace X65._cbe74543_4508_462f_85b3_6e55f23781ca.settings
{
    public class ThreeAxisValues
    {
        /// <summary>
        /// Shared by all instances; its starting value of 17.0 equals the highest valid index into
        /// the 18-entry force tables.
        /// </summary>
        public static double MaxForceValue = 17.0;
        /// <summary>
        /// Static, so one unit choice governs convertedX/Y/Z, stringX/Y/Z and ForceUnitString for
        /// every instance; it starts as kilograms-force.
        /// </summary>
        public static ForceUnit Conversion = ForceUnit.Kilograms;

        /// <summary>
        /// Raw axis settings; only their floor is used for table lookup, so fractional parts are
        /// kept but do not change the converted output.
        /// </summary>
        private double m_X;
        private double m_Y;
        private double m_Z;

        /// <summary>
        /// Each event fires after the matching setter stores the value, on every assignment, even
        /// when the value is unchanged; the args carry no data.
        /// </summary>
        public event EventHandler OnXAxisChange;
        public event EventHandler OnYAxisChange;
        public event EventHandler OnZAxisChange;

        /// <summary>
        /// Floors toward negative infinity, so 7.9 gives 7 and -0.5 gives -1. Any result outside 0
        /// to 17 makes the converted and string properties throw IndexOutOfRangeException.
        /// </summary>
        public int index_X
        {
            get
            {
                return (int)Math.Floor(m_X);
            }
        }

        public int index_Y
        {
            get
            {
                return (int)Math.Floor(m_Y);
            }
        }

        public int index_Z
        {
            get
            {
                return (int)Math.Floor(m_Z);
            }
        }

        /// <summary>
        /// Each method multiplies by a fixed factor. Push/pull values go through the KGF methods
        /// and twist values through the KGM methods, so Newtons and Newton-metres share one factor.
        /// </summary>
        private static class ForceConvert
        {
            /// <summary>
            /// Each factor is the amount of the target unit per kgf (per kgf·m for lb_ft); for
            /// example, 1.250 kgf times newtons is about 12.26 N.
            /// </summary>
            static double newtons = 9.80665;
            static double lbf = 2.20462262;
            static double lb_ft = 7.23301385;

            public static double KGF_to_Newton(double Kgf)
            {
                return Kgf * newtons;
            }

            public static double KGF_to_LBF(double Kgf)
            {
                return Kgf * lbf;
            }

            public static double KGM_to_NM(double Kgm)
            {
                return Kgm * newtons;
            }

            public static double KGM_to_LB_FT(double Kgm)
            {
                return Kgm * lb_ft;
            }
        }

        /// <summary>
        /// Push/pull force in kgf for each index, used by X and Y and rising from index 0 to 17; a
        /// setting of 8.x reads 1.250.
        /// </summary>
        private double[] m_pushpull_kgf_table = {
		                                   0.195, //min
		                                   0.235,
		                                   0.313,
		                                   0.391,
		                                   0.470,
		                                   0.625,
		                                   0.781,
		                                   0.937,
		                                   1.250,
		                                   1.563,
		                                   1.880,
		                                   2.500,
		                                   3.125,
		                                   3.750,
		                                   5.000,
		                                   6.250,
		                                   7.520,
		                                   10.00
		                               };

        /// <summary>
        /// Twist torque in kgf·m for each index, used by Z; it has the same 18 entries as the
        /// push/pull table, so the same index range applies.
        /// </summary>
        private double[] m_twist_kgf_table = {
	                                   0.044, //min
	                                   0.053,
	                                   0.071,
	                                   0.089,
	                                   0.107,
	                                   0.142,
	                                   0.178,
	                                   0.213,
	                                   0.284,
	                                   0.356,
	                                   0.428,
	                                   0.569,
	                                   0.711,
	                                   0.853,
	                                   1.138,
	                                   1.422,
	                                   1.711,
	                                   2.275
	                               };

        /// <summary>
        /// Defaults are indexed by the mode's int value, so Mode1 gives X=10 and Mode4 gives X=4.
        /// </summary>
        private int[] m_defaultX = {
                                    //0 is not used - to index using ForceMode enum
                                    0,
                                    10,
                                    8,
                                    6,
                                    4
                                 };
        private int[] m_defaultY = {
                                    //0 is not used - to index using ForceMode enum
                                    0,
                                    12,
                                    10,
                                    8,
                                    6
                                 };
        private int[] m_defaultZ = {
                                    //0 is not used - to index using ForceMode enum
                                    0,
                                    11,
                                    9,
                                    7,
                                    5
                                 };

        /// <summary>
        /// Writes the fields directly rather than through the setters, so construction raises no
        /// change events.
        /// </summary>
        public ThreeAxisValues()
        {
            m_X = 0;
            m_Y = 0;
            m_Z = 0;
        }

        public double X
        {
            get
            {
                return m_X;
            }
            set
            {
                // The value is stored without a range check; a bad value shows up only when a
                // converted or string property reads the table.
                m_X = value;
                if (OnXAxisChange != null)
                {
                    OnXAxisChange(this, new EventArgs());
                }
            }
        }

        public double Y
        {
            get
            {
                return m_Y;
            }
            set
            {
                m_Y = value;
                if (OnYAxisChange != null)
                {
                    OnYAxisChange(this, new EventArgs());
                }
            }
        }

        public double Z
        {
            get
            {
                return m_Z;
            }
            set
            {
                m_Z = value;
                if (OnZAxisChange != null)
                {
                    OnZAxisChange(this, new EventArgs());
                }
            }
        }

        public double convertedX
        {
            get
            {
                // The seed value matters only if Conversion holds a value outside the enum; then
                // the raw setting is returned instead of a table value.
                double convertedValue = m_X;
                // For example, X=11 reads 2.500 kgf; in FootPounds that becomes 2.500 ×
                // 2.20462262, about 5.51 lbf.
                double inputValue = m_pushpull_kgf_table[index_X];

                switch (Conversion)
                {
                    case ForceUnit.Kilograms:
                        convertedValue = inputValue;
                        break;
                    case ForceUnit.NewtonMeters:
                        convertedValue = ForceConvert.KGF_to_Newton(inputValue);
                        break;
                    case ForceUnit.FootPounds:
                        convertedValue = ForceConvert.KGF_to_LBF(inputValue);
                        break;

                }
                return convertedValue;
            }
        }

        public double convertedY
        {
            get
            {
                double convertedValue = m_Y;
                // Y uses the same push/pull table as X, so equal settings give equal forces; Y=10
                // reads 1.880 kgf, about 18.44 N.
                double inputValue = m_pushpull_kgf_table[index_Y];

                switch (Conversion)
                {
                    case ForceUnit.Kilograms:
                        convertedValue = inputValue;
                        break;
                    case ForceUnit.NewtonMeters:
                        convertedValue = ForceConvert.KGF_to_Newton(inputValue);
                        break;
                    case ForceUnit.FootPounds:
                        convertedValue = ForceConvert.KGF_to_LBF(inputValue);
                        break;

                }
                return convertedValue;
            }
        }

        public double convertedZ
        {
            get
            {
                double convertedValue = m_Z;
                // Z reads the twist table and converts with the torque factors; Z=9 reads 0.356
                // kgf·m, about 3.49 Nm or 2.57 lb-ft.
                double inputValue = m_twist_kgf_table[index_Z];

                switch (Conversion)
                {
                    case ForceUnit.Kilograms:
                        convertedValue = inputValue;
                        break;
                    case ForceUnit.NewtonMeters:
                        convertedValue = ForceConvert.KGM_to_NM(inputValue);
                        break;
                    case ForceUnit.FootPounds:
                        convertedValue = ForceConvert.KGM_to_LB_FT(inputValue);
                        break;

                }
                return convertedValue;
            }
        }

        public string stringX
        {
            get
            {
                // Rounds to two decimals using the current culture's separator, then appends the
                // X-axis label; X=8 in FootPounds gives "2.76 lbf".
                return convertedX.ToString("0.00") + " " + ForceUnitString(ForceAxis.X);
            }
        }

        public string stringY
        {
            get
            {
                return convertedY.ToString("0.00") + " " + ForceUnitString(ForceAxis.Y);
            }
        }

        public string stringZ
        {
            get
            {
                // The label comes from the Z axis, so it reads as torque, for example "3.49 Nm".
                return convertedZ.ToString("0.00") + " " + ForceUnitString(ForceAxis.Z);
            }
        }

        /// <summary>
        /// Depends only on Conversion and the axis: Z maps to a torque label, while X and Y map to
        /// a force label.
        /// </summary>
        public static string ForceUnitString(ForceAxis axis)
        {
            // Stays empty when Conversion holds a value outside the three named units.
            string rval = string.Empty;
            switch (Conversion)
            {
                case ForceUnit.Kilograms:
                    if(axis == ForceAxis.Z)
                    {
                        rval = "kgfm";
                    } else
                    {
                        rval = "kgf";
                    }
                    break;
                case ForceUnit.FootPounds:
                    if (axis == ForceAxis.Z)
                    {
                        rval = "lb-ft";
                    }
                    else
                    {
                        rval = "lbf";
                    }
                    break;
                case ForceUnit.NewtonMeters:
                    if (axis == ForceAxis.Z)
                    {
                        rval = "Nm";
                    }
                    else
                    {
                        rval = "N";
                    }
                    break;
            }

            return rval;
        }
        // Set to a Default Setting based upon Force Mode
        public void SetToDefaultForceMode(
            ForceMode mode
            )
        {
            // The cast mode value indexes the defaults directly, and writing through the
            // properties raises the X, Y and Z events in that order. Mode2 sets X=8, Y=10 and Z=9.
            // An int outside 0 to 4 cast to ForceMode throws IndexOutOfRangeException here, before
            // any axis changes.
            X = m_defaultX[(int) mode];
            Y = m_defaultY[(int) mode];
            Z = m_defaultZ[(int) mode];
        }
    }
}
