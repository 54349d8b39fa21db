/*
 * Wraps a double voltage level, passing a fixed resolution of 0.000001 to the DoubleConverter base
 * and reading values back through the base's Round. Every arithmetic operator combines two
 * Voltages, or a Voltage with a double, and returns a new Voltage, so operands are left unchanged.
 */
using System;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
    /// <summary>
    /// Voltage型
    /// ALWG電圧分解能で切り捨てた処理
    /// </summary>
    public class Voltage : DoubleConverter
    {
        /// <summary>
        /// Passed to the base constructor as the step Round works against, and exposed as a Voltage
        /// through VOLTAGE_RESOLUTION.
        /// </summary>
        const double ALWG_VOLTAGE_RESOLUTION = 0.000001;
        /// <summary>
        /// ALWG_VOLTAGE_RESOLUTIONから
        /// 電圧型を作って
        /// 返す。
        /// </summary>
        public static Voltage VOLTAGE_RESOLUTION
        {
            get
            {
                // A new instance is created on each read, so a caller changing it through L does
                // not affect other readers.
                return new Voltage(ALWG_VOLTAGE_RESOLUTION);
            }
        }

        public Voltage(double level) : base(level, ALWG_VOLTAGE_RESOLUTION)
        {
            // Also stores the level directly in value, which the L setter and Abs use unrounded.
            this.value = level;
        }
        public double L
        {
            get
            {
                // The getter goes through the base's Round while the setter stores the input
                // unrounded, so reading L right after writing it may not return the written
                // number.
                return Round();
            }
            set
            {
                this.value = value;
            }
        }

        public static Voltage Abs(Voltage a)
        {
            // Uses the raw stored value rather than L, so the magnitude is taken before any
            // rounding.
            return new Voltage(Math.Abs(a.value));
        }
        #region オペレーションオーバーロード
        /// <summary>
        /// Voltage operands contribute their rounded L, while the double operands in the mixed
        /// overloads below are used as given; dividing by a zero operand follows double rules and
        /// gives infinity or NaN.
        /// </summary>
        public static Voltage operator +(Voltage op1, Voltage op2)
        {
            return new Voltage(op1.L + op2.L);
        }

        public static Voltage operator -(Voltage op1, Voltage op2)
        {
            return new Voltage(op1.L - op2.L);
        }

        public static Voltage operator *(Voltage op1, Voltage op2)
        {
            return new Voltage(op1.L * op2.L);
        }

        public static Voltage operator /(Voltage op1, Voltage op2)
        {
            return new Voltage(op1.L / op2.L);
        }

        public static Voltage operator +(Voltage op1, Double op2)
        {
            return new Voltage(op1.L + op2);
        }

        public static Voltage operator -(Voltage op1, Double op2)
        {
            return new Voltage(op1.L - op2);
        }

        public static Voltage operator *(Voltage op1, Double op2)
        {
            return new Voltage(op1.L * op2);
        }

        public static Voltage operator /(Voltage op1, Double op2)
        {
            return new Voltage(op1.L / op2);
        }


        public static Voltage operator +(Double op1, Voltage op2)
        {
            return new Voltage(op1 + op2.L);
        }

        public static Voltage operator -(Double op1, Voltage op2)
        {
            return new Voltage(op1 - op2.L);
        }

        public static Voltage operator *(Double op1, Voltage op2)
        {
            return new Voltage(op1 * op2.L);
        }

        public static Voltage operator /(Double op1, Voltage op2)
        {
            return new Voltage(op1 / op2.L);
        }
        #endregion

    }
}
