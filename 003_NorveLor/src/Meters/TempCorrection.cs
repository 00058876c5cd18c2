/*
 * Converts temperatures between Celsius and Fahrenheit and computes oil and solid factors as
 * exponential curves a·e^(b·t) of a Celsius temperature, returned as float. Example:
 * celsiusToFahrenheit(20) = 68, and calculateFactors20_OIL(20) = 0.2516·e^1.382 ≈ 1.00.
 */
using System;

namespace NorveLor.Meters
{
    class TempCorrection
    {
        public double celsiusToFahrenheit(double celsius)
        {
            return 32 + 1.8 * celsius;
        }

        public double fahrenheitToCelsius(double fahrenheit)
        {
            return 1.0 / 1.8000 * (fahrenheit - 32.0);
        }

        public float calculateFactors20_OIL(double tempCelsius)
        {
            return Convert.ToSingle(0.2516 * Math.Pow(Math.E, 0.0691 * tempCelsius));
        }

        /// <summary>
        /// Uses a smaller coefficient than the 20 version, so the curve reaches 1 near 40 °C:
        /// 0.0615·e^2.78 ≈ 0.99.
        /// </summary>
        public float calculateFactors40_OIL(double tempCelsius)
        {
            return Convert.ToSingle(0.0615 * Math.Pow(Math.E, 0.0695 * tempCelsius));
        }

        public float calculateFactors20_SOLID(double tempCelsius)
        {
            return Convert.ToSingle(0.3985 * Math.Pow(Math.E, 0.0460 * tempCelsius));
        }

        public float calculateFactors40_SOLID(double tempCelsius)
        {
            return Convert.ToSingle(0.1587 * Math.Pow(Math.E, 0.0461 * tempCelsius));
        }
    }
}
