/*
 * Holds fixed tables of temperature factors and picks one row for a given temperature. Four
 * dictionaries map a temperature key to an immutable pair of oil and solid factors: a k20 set and
 * a k40 set, each keyed in Celsius and in Fahrenheit. getFactorCelsius and getFactorFahrenheit
 * round the input to the nearest key through a cascade of thresholds, clamp it to the ends of the
 * table, and use the FactorsType argument to choose the k20 or k40 dictionary for that unit. The
 * tables are instance fields filled by their initializers, so no setup call is needed before a
 * lookup.
 */
using NorveLor.Meters;
using System.Collections.Generic;

namespace NorveLor.Meters
{
    /// <summary>
    /// Every lookup goes through the dictionary indexer, so each key named in the two get methods
    /// must stay in its table, or the call throws KeyNotFoundException.
    /// </summary>
    class FactorsTable
    {
        /// <summary>
        /// Keys run from -10 to 110 in steps of 5, 25 rows. The pair at 20 is exactly (1.0, 1.0).
        /// Oil roughly doubles every 10 degrees (20→1.0, 30→1.98, 40→3.95) and solid roughly every
        /// 15 (20→1.0, 35→2.0, 50→3.98). TempCorrection.calculateFactors20_OIL(20) gives about
        /// 1.00, close to this row.
        /// </summary>
        Dictionary<int, FactorsStructure> k20FactorsCelsius =
            new Dictionary<int, FactorsStructure>
        {
        {-10, new FactorsStructure(0.125,0.25)},
        {-5, new FactorsStructure(0.18,0.32)},
        {0, new FactorsStructure(0.25,0.4)},
        {5, new FactorsStructure(0.36,0.5)} ,
        {10, new FactorsStructure(0.5,0.63)},
        {15, new FactorsStructure(0.75,0.81)},
        {20, new FactorsStructure(1.0,1.0)},
        {25, new FactorsStructure(1.4,1.25)},
        {30, new FactorsStructure(1.98,1.58)},
        {35, new FactorsStructure(2.8,2.0)},
        {40, new FactorsStructure(3.95,2.5)},
        {45, new FactorsStructure(5.6,3.15)},
        {50, new FactorsStructure(7.85,3.98)},
        {55, new FactorsStructure(11.2,5)},
        {60, new FactorsStructure(15.85,6.3)},
        {65, new FactorsStructure(22.4,7.9)},
        {70, new FactorsStructure(31.75,10.0)},
        {75, new FactorsStructure(44.7,12.6)},
        {80, new FactorsStructure(63.5,15.8)},
        {85, new FactorsStructure(89.789,20)},
        {90, new FactorsStructure(127,25.2)},
        {95, new FactorsStructure(180,31.6)},
        {100, new FactorsStructure(254,40)},
        {105, new FactorsStructure(359.15,50.4)},
        {110, new FactorsStructure(509,63.2)}
        };

        /// <summary>
        /// Holds the same 25 pairs as k20FactorsCelsius, keyed by the Fahrenheit equivalent of each
        /// Celsius key. With F = 32 + 1.8·C, -10→14, 20→68 and 110→230, so the step is 9. An edit
        /// to one table must be copied to the other, or the two units will disagree.
        /// </summary>
        Dictionary<int, FactorsStructure> k20FactorsFahrenheit =
            new Dictionary<int, FactorsStructure>
        {
        {14, new FactorsStructure(0.125,0.25)},
        {23, new FactorsStructure(0.18,0.32)},
        {32, new FactorsStructure(0.25,0.4)},
        {41, new FactorsStructure(0.36,0.5)},
        {50, new FactorsStructure(0.5,0.63)},
        {59, new FactorsStructure(0.75,0.81)},
        {68, new FactorsStructure(1.0,1.0)},
        {77, new FactorsStructure(1.4,1.25)},
        {86, new FactorsStructure(1.98,1.58)},
        {95, new FactorsStructure(2.8,2.0)},
        {104, new FactorsStructure(3.95,2.5)},
        {113, new FactorsStructure(5.6,3.15)},
        {122, new FactorsStructure(7.85,3.98)},
        {131, new FactorsStructure(11.2,5)},
        {140, new FactorsStructure(15.85,6.3)},
        {149, new FactorsStructure(22.4,7.9)},
        {158, new FactorsStructure(31.75,10.0)},
        {167, new FactorsStructure(44.7,12.6)},
        {176, new FactorsStructure(63.5,15.8)},
        {185, new FactorsStructure(89.789,20.0)},
        {194, new FactorsStructure(127,25.2)},
        {203, new FactorsStructure(180,31.6)},
        {212, new FactorsStructure(254,40.0)},
        {221, new FactorsStructure(359.15,50.4)},
        {230, new FactorsStructure(509,63.2)}
        };

        /// <summary>
        /// Covers the same key range as the k20 Celsius table but is normalised at 40 instead of
        /// 20: the pair at 40 is (1.0, 1.0). Oil doubles exactly every 10 degrees (40→1, 50→2, 60→4
        /// … 110→128) and solid doubles every 15 (40→1, 55→2, 70→4).
        /// </summary>
        Dictionary<int, FactorsStructure> k40FactorsCelsius =
            new Dictionary<int, FactorsStructure>
        {
        {-10, new FactorsStructure(0.03,0.1)},
        {-5, new FactorsStructure(0.04,0.13)},
        {0, new FactorsStructure(0.06,0.16)},
        {5, new FactorsStructure(0.09,0.2)},
        {10, new FactorsStructure(0.13,0.25)},
        {15, new FactorsStructure(0.18,0.31)},
        {20, new FactorsStructure(0.25,0.4)},
        {25, new FactorsStructure(0.35,0.5)},
        {30, new FactorsStructure(0.5,0.63)},
        {35, new FactorsStructure(0.71,0.79)},
        {40, new FactorsStructure(1.0,1.0)},
        {45, new FactorsStructure(1.41,1.26)},
        {50, new FactorsStructure(2.0,1.59)},
        {55, new FactorsStructure(2.83,2.0)},
        {60, new FactorsStructure(4.0,2.52)},
        {65, new FactorsStructure(5.66,3.17)},
        {70, new FactorsStructure(8.0,4.0)},
        {75, new FactorsStructure(11.31,5.04)},
        {80, new FactorsStructure(16,6.35)},
        {85, new FactorsStructure(22.63,8.0)},
        {90, new FactorsStructure(32,10.08)},
        {95, new FactorsStructure(45.25,12.7)},
        {100, new FactorsStructure(64.0,16)},
        {105, new FactorsStructure(90.51,20.16)},
        {110, new FactorsStructure(128.0,25.4)}
        };

        /// <summary>
        /// Fahrenheit-keyed copy of k40FactorsCelsius with the same 14–230 keys as
        /// k20FactorsFahrenheit; for example, 104 (40 °C) holds (1.0, 1).
        /// </summary>
        Dictionary<int, FactorsStructure> k40FactorsFahrenheit =
            new Dictionary<int, FactorsStructure>
        {
        {14, new FactorsStructure(0.03,0.1)},
        {23, new FactorsStructure(0.04,0.13)},
        {32, new FactorsStructure(0.06,0.16)},
        {41, new FactorsStructure(0.09,0.2)},
        {50, new FactorsStructure(0.13,0.25)},
        {59, new FactorsStructure(0.18,0.31)},
        {68, new FactorsStructure(0.25,0.4)},
        {77, new FactorsStructure(0.35,0.5)},
        {86, new FactorsStructure(0.5,0.63)},
        {95, new FactorsStructure(0.71,0.79)},
        {104, new FactorsStructure(1.0,1)},
        {113, new FactorsStructure(1.41,1.26)},
        {122, new FactorsStructure(2.0,1.59)},
        {131, new FactorsStructure(2.83,2.0)},
        {140, new FactorsStructure(4.0,2.52)},
        {149, new FactorsStructure(5.66,3.17)},
        {158, new FactorsStructure(8.0,4.0)},
        {167, new FactorsStructure(11.31,5.04)},
        {176, new FactorsStructure(16,6.35)},
        {185, new FactorsStructure(22.63,8.0)},
        {194, new FactorsStructure(32,10.08)},
        {203, new FactorsStructure(45.25,12.7)},
        {212, new FactorsStructure(64.0,16)},
        {221, new FactorsStructure(90.51,20.16)},
        {230, new FactorsStructure(128.0,25.4)}
        };

        /// <summary>
        /// Chooses which dictionary a lookup reads. Both get methods test only for k20, so any
        /// other value, including an out-of-range cast integer, reads the k40 tables.
        /// </summary>
        enum FactorsType
        {
            /// <summary>
            /// Reads the k20 dictionaries, whose rows equal 1.0 at 20 °C (68 °F).
            /// </summary>
            k20,
            /// <summary>
            /// Reads the k40 dictionaries, whose rows equal 1.0 at 40 °C (104 °F).
            /// </summary>
            k40
        }

        /// <summary>
        /// Immutable pair of factors for one table row. The constructor stores both values and the
        /// two accessors only read them, and every lookup of a row returns that same instance, so
        /// callers cannot change it.
        /// </summary>
        private class FactorsStructure
        {
            double m_oil;
            double m_solid;
            public FactorsStructure(double oil, double solid)
            {
                m_oil = oil;
                m_solid = solid;
            }
            /// <summary>
            /// Returns the first constructor argument, the left number in each table entry.
            /// </summary>
            public double oil()
            {
                return m_oil;
            }
            /// <summary>
            /// Returns the second constructor argument, the right number in each table entry.
            /// </summary>
            public double solid()
            {
                return m_solid;
            }
        }
        /// <summary>
        /// Rounds a Celsius value to the nearest multiple of 5 and returns that row. Each threshold
        /// sits halfway between two keys and uses a strict &gt;, so exact midpoints round down
        /// (22.5 → 20, 22.6 → 25). Values above 107.5 all return the 110 row and values at or below
        /// -7.5 all return the -10 row, so the result is never outside the table. A NaN input fails
        /// every comparison and falls through to the -10 row.
        /// </summary>
        private FactorsStructure getFactorCelsius(double value, FactorsType type)
        {
            // Thresholds are tested from highest to lowest, so the first test that passes gives
            // the nearest key; reordering the branches would let a lower key capture higher
            // values.
            if (value > 107.5)
            {
               
                // The ternary picks the k20 or the k40 dictionary; every branch below has the same
                // shape and differs only in the key.
                return type == FactorsType.k20 ?
                    k20FactorsCelsius[110]
                    : k40FactorsCelsius[110];
            }
            else if (value > 102.5)
            {
                return type == FactorsType.k20 ?
                    k20FactorsCelsius[105]
                    : k40FactorsCelsius[105];
            }
            else if (value > 97.5)
            {
                return type == FactorsType.k20 ?
                    k20FactorsCelsius[100]
                    : k40FactorsCelsius[100];
            }
            else if (value > 92.5)
            {
                return type == FactorsType.k20 ?
                    k20FactorsCelsius[95]
                    : k40FactorsCelsius[95];
            }
            else if (value > 87.5)
            {
                return type == FactorsType.k20 ?
                 k20FactorsCelsius[90]
                 : k40FactorsCelsius[90];
            }
            else if (value > 82.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[85]
                   : k40FactorsCelsius[85];
            }
            else if (value > 77.5)
            {
                return type == FactorsType.k20 ?
                    k20FactorsCelsius[80]
                    : k40FactorsCelsius[80];
            }
            else if (value > 72.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[75]
                   : k40FactorsCelsius[75];
            }
            else if (value > 67.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[70]
                   : k40FactorsCelsius[70];
            }
            else if (value > 62.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[65]
                   : k40FactorsCelsius[65];
            }
            else if (value > 57.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[60]
                   : k40FactorsCelsius[60];
            }
            else if (value > 52.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[55]
                   : k40FactorsCelsius[55];
            }
            else if (value > 47.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[50]
                   : k40FactorsCelsius[50];
            }
            else if (value > 42.5)
            {
                return type == FactorsType.k20 ?
                k20FactorsCelsius[45]
                : k40FactorsCelsius[45];
            }
            else if (value > 37.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[40]
                   : k40FactorsCelsius[40];
            }
            else if (value > 32.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[35]
                   : k40FactorsCelsius[35];
            }
            else if (value > 27.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[30]
                   : k40FactorsCelsius[30];
            }
            else if (value > 22.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[25]
                   : k40FactorsCelsius[25];
            }
            else if (value > 17.5)
            {
                // Example: 19.0 fails every test above 17.5 and passes this one, so it returns the
                // k20 reference row (1.0, 1.0) or the k40 row (0.25, 0.4).
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[20]
                   : k40FactorsCelsius[20];
            }
            else if (value > 12.5)
            {
                return type == FactorsType.k20 ?
                  k20FactorsCelsius[15]
                  : k40FactorsCelsius[15];
            }
            else if (value > 7.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[10]
                   : k40FactorsCelsius[10];
            }
            else if (value > 2.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[5]
                   : k40FactorsCelsius[5];
            }
            else if (value > -2.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[0]
                   : k40FactorsCelsius[0];
            }
            else if (value > -7.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsCelsius[-5]
                   : k40FactorsCelsius[-5];
            }
            else
            {
                // Lower clamp: anything at or below -7.5, however cold, gets the -10 row.
                return type == FactorsType.k20 ?
                 k20FactorsCelsius[-10]
                 : k40FactorsCelsius[-10];
            }
        }

        /// <summary>
        /// Fahrenheit counterpart of getFactorCelsius. It rounds to the nearest key of the 14–230
        /// table, whose keys are 9 apart, so each threshold is a key plus 4.5 (225.5 = 221 + 4.5).
        /// Midpoints again round down. Values above 225.5 return the 230 row, and values at or
        /// below 18.5, or NaN, return the 14 row.
        /// </summary>
        private FactorsStructure getFactorFahrenheit(double value, FactorsType type)
        {
            // Example: 100 °F fails every test from 225.5 down to 108.5, passes 99.5 and returns
            // the 104 row, the same pair as 40 °C; 99.5 itself would return the 95 row.
            if (value > 225.5)
            {
               
                return type == FactorsType.k20 ?
                    k20FactorsFahrenheit[230]
                    : k40FactorsFahrenheit[230];
            }
            else if (value > 216.5)
            {
                return type == FactorsType.k20 ?
                    k20FactorsFahrenheit[221]
                    : k40FactorsFahrenheit[221];
            }
            else if (value > 207.5)
            {
                return type == FactorsType.k20 ?
                    k20FactorsFahrenheit[212]
                    : k40FactorsFahrenheit[212];
            }
            else if (value > 198.5)
            {
                return type == FactorsType.k20 ?
                    k20FactorsFahrenheit[203]
                    : k40FactorsFahrenheit[203];
            }
            else if (value > 189.5)
            {
                return type == FactorsType.k20 ?
                 k20FactorsFahrenheit[194]
                 : k40FactorsFahrenheit[194];
            }
            else if (value > 180.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[185]
                   : k40FactorsFahrenheit[185];
            }
            else if (value > 171.5)
            {
                return type == FactorsType.k20 ?
                    k20FactorsFahrenheit[176]
                    : k40FactorsFahrenheit[176];
            }
            else if (value > 162.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[167]
                   : k40FactorsFahrenheit[167];
            }
            else if (value > 153.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[158]
                   : k40FactorsFahrenheit[158];
            }
            else if (value > 144.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[149]
                   : k40FactorsFahrenheit[149];
            }
            else if (value > 135.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[140]
                   : k40FactorsFahrenheit[140];
            }
            else if (value > 126.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[131]
                   : k40FactorsFahrenheit[131];
            }
            else if (value > 117.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[122]
                   : k40FactorsFahrenheit[122];
            }
            else if (value > 108.5)
            {
                return type == FactorsType.k20 ?
                k20FactorsFahrenheit[113]
                : k40FactorsFahrenheit[113];
            }
            else if (value > 99.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[104]
                   : k40FactorsFahrenheit[104];
            }
            else if (value > 90.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[95]
                   : k40FactorsFahrenheit[95];
            }
            else if (value > 81.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[86]
                   : k40FactorsFahrenheit[86];
            }
            else if (value > 72.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[77]
                   : k40FactorsFahrenheit[77];
            }
            else if (value > 63.5)
            {
                // 68 °F equals 20 °C, so this branch returns the same pair the Celsius method
                // gives for 20.
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[68]
                   : k40FactorsFahrenheit[68];
            }
            else if (value > 54.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[59]
                   : k40FactorsFahrenheit[59];
            }
            else if (value > 45.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[50]
                   : k40FactorsFahrenheit[50];
            }
            else if (value > 36.5)
            {
                return type == FactorsType.k20 ?
                k20FactorsFahrenheit[41]
                : k40FactorsFahrenheit[41];
            }
            else if (value > 27.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[32]
                   : k40FactorsFahrenheit[32];
            }
            else if (value > 18.5)
            {
                return type == FactorsType.k20 ?
                   k20FactorsFahrenheit[23]
                   : k40FactorsFahrenheit[23];
            }
            else
            {
                // Lower clamp, matching the -10 °C row, because 14 °F is -10 °C.
                return type == FactorsType.k20 ?
                 k20FactorsFahrenheit[14]
                 : k40FactorsFahrenheit[14];
            }
        }
    }
}
