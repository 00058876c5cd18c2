/*
 * Turns a list of RCD records into one table of display strings keyed by result identifier. The
 * table is built once in the constructor and read afterwards through Value and ContainsIDN. For
 * each record, generateValues merges the verdict, sets the breaker type label and then sends the
 * record to exactly one of five writers according to its type flags. All of them store through
 * setValue into the shared m_values dictionary. Because setValue overwrites, a later record that
 * writes the same identifier replaces the earlier string, so the list order decides which value
 * survives.
 */
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorveLor.Meters.MPI.MPI506
{
    class RCDMeasurement
    {
        /// <summary>
        /// Identifier-to-text table filled only by the constructor; identifiers that no record
        /// wrote are absent rather than stored as empty.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> m_values;
        /// <summary>
        /// Records in the order given; that order decides which record wins when two write the same
        /// identifier.
        /// </summary>
        private List<RCD> m_data;

        public RCDMeasurement(List<RCD> data)
        {
            m_data = data;
            // Values are computed eagerly, so a null list fails here with a NullReferenceException
            // in the foreach. An empty list leaves an empty table in which every lookup yields an
            // empty string.
            generateValues();
        }

        private void generateValues()
        {
            // Created before the loop because setVerdict and setValue both read it.
            m_values = new Dictionary<NorveLor.Structures.Base.MemoryStructure.ResultIdentificator,string>();
            foreach(RCD rcd in m_data)
            {
                // Verdict and type are written for every record, whatever its other flags, so the
                // type label ends up as that of the last record.
                setVerdict(rcd);
                setType(rcd);
                // The branches are tested in this order, so a record carrying RCD_RE is handled by
                // setRE even if it also carries IA, T_AI or wave bias flags.
                if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_RE))
                {
                    setRE(rcd);
                } else if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_T_AI) || rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_IA))
                {
                    // Inside the IA/T_AI branch, a wave bias flag in either direction selects the
                    // pulse keys; without one the sine keys are used.
                    if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_WAVE_BIAS_MINUS) || rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_WAVE_BIAS_PLUS))
                    {
                        setPulseIA(rcd);
                    }
                    else
                    {
                        setIA(rcd);
                    }
                } else if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_WAVE_BIAS_MINUS) || rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_WAVE_BIAS_PLUS))
                {
                    // Reached only when none of RCD_RE, RCD_IA and RCD_T_AI is set, so a biased
                    // wave here stores Value1 under a TaMANUAL pulse key.
                    setTAPulse(rcd);
                } else
                {
                    // Everything else goes to setTA, including a record with no relevant flags,
                    // for which setTA stores nothing.
                    setTA(rcd);
                }
            }
        }

        /// <summary>
        /// SELECTIVE is tested before SHORTTIME, so a record with both is labelled "[S]"; with
        /// neither the label is "[]".
        /// </summary>
        private void setType(RCD rcd)
        {
            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TYPE_SELECTIVE))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_TYPE, "[S]");
            } else if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TYPE_SHORTTIME))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_TYPE, "[G]");
            } else
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_TYPE, "[]");
            }
        }

        /// <summary>
        /// Keeps one overall verdict for all records. The first record's verdict is stored, and
        /// afterwards any record whose verdict is not "GOOD" replaces it. For example, verdicts
        /// GOOD, BAD, GOOD leave "BAD", while BAD followed by "---" leaves "---".
        /// </summary>
        private void setVerdict(RCD rcd)
        {
            if (!m_values.ContainsKey(MemoryStructure.ResultIdentificator.RCD_AUTORESULT))
            {
                m_values.Add(MemoryStructure.ResultIdentificator.RCD_AUTORESULT, rcd.Results.Verdict);
            }else
            {
                if (rcd.Results.Verdict != "GOOD")
                {
                    // Remove then Add replaces the entry; Add alone would throw because the key
                    // already exists.
                    m_values.Remove(MemoryStructure.ResultIdentificator.RCD_AUTORESULT);
                    m_values.Add(MemoryStructure.ResultIdentificator.RCD_AUTORESULT, rcd.Results.Verdict);
                }
            }
        }

        /// <summary>
        /// Called only when a wave bias flag is set. MINUS is tested first, so a record with both
        /// bias flags goes to the minus keys. RCD_IA picks the Ia key; otherwise the record came in
        /// through RCD_T_AI and the Tai key is used.
        /// </summary>
        private void setPulseIA(RCD rcd)
        {
            if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_WAVE_BIAS_MINUS))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_IA))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_IaPULSEminus, rcd.Value1);
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaiPULSEminus, rcd.Value1);
                }
            }
            else
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_IA))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_IaPULSEplus, rcd.Value1);
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaiPULSEplus, rcd.Value1);
                }
            }
        }

        /// <summary>
        /// Sine counterpart of setPulseIA. RCD_PHASE_180 selects the minus keys and its absence the
        /// plus keys, with RCD_IA again choosing Ia over Tai; only Value1 is stored.
        /// </summary>
        private void setIA(RCD rcd)
        {
            if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_PHASE_180))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_IA))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_IaSINminus, rcd.Value1);
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaiSINmin, rcd.Value1);
                }
            }
            else
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_IA))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_IaSINplus, rcd.Value1);
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaiSINplus, rcd.Value1);
                }
            }
        }

        /// <summary>
        /// Writes up to four keys. UL and IDN each take the first matching flag in the order
        /// listed. A group with no flag set is left untouched, so an earlier record's text for it
        /// can remain. UB and RE are always written, from Value2 and Value1.
        /// </summary>
        private void setRE(RCD rcd)
        {
            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_UL_12_5V))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_UL, "12,5 V");
            } else if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_UL_25V))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_UL, "25 V");
            } else if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_UL_50V))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_UL, "50 V");
            }


            if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_10MA))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_IDN,"10 mA");
            } else if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_15MA))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_IDN, "15 mA");
            } else if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_30MA))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_IDN, "30 mA");
            } else if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_100MA))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_IDN, "100 mA");
            } else if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_300MA))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_IDN, "300 mA");
            } else if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_500MA))
            {
                setValue(MemoryStructure.ResultIdentificator.RCD_IDN, "500 mA");
            }

            setValue(MemoryStructure.ResultIdentificator.RCD_UB, rcd.Value2);
            setValue(MemoryStructure.ResultIdentificator.RCD_RE, rcd.Value1);
        }

        /// <summary>
        /// Takes the first multiplier flag in the order 0.5, 1, 2, 5 and returns after storing, so
        /// any later multiplier flag is ignored. RCD_PHASE_180 chooses the SIN180 key, otherwise
        /// the SIN000 key. If no multiplier flag is set, nothing is stored for the record.
        /// </summary>
        private void setTA(RCD rcd)
        {
            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TA_MUL_0_5))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_PHASE_180))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL0_5SIN180, rcd.Value1);
                    return;
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL0_5SIN000, rcd.Value1);
                    return;
                }
            }

            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TA_MUL_1))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_PHASE_180))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL1SIN180, rcd.Value1);
                    return;
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL1SIN000, rcd.Value1);
                    return;
                }
            }

            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TA_MUL_2))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_PHASE_180))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL2SIN180, rcd.Value1);
                    return;
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL2SIN000, rcd.Value1);
                    return;
                }
            }

            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TA_MUL_5))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_PHASE_180))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL5SIN180, rcd.Value1);
                    return;
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL5SIN000, rcd.Value1);
                    return;
                }
            }
        }

        /// <summary>
        /// Same multiplier order and early return as setTA, with the bias direction in place of the
        /// phase. RCD_WAVE_BIAS_MINUS picks the minus key, otherwise the plus key, since this
        /// method is called only when a bias flag is present.
        /// </summary>
        private void setTAPulse(RCD rcd)
        {
            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TA_MUL_0_5))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_WAVE_BIAS_MINUS))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL0_5PULSEminus, rcd.Value1);
                    return;
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL0_5PULSEplus, rcd.Value1);
                    return;
                }
            }

            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TA_MUL_1))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_WAVE_BIAS_MINUS))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL1PULSEminus, rcd.Value1);
                    return;
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL1PULSEplus, rcd.Value1);
                    return;
                }
            }

            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TA_MUL_2))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_WAVE_BIAS_MINUS))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL2PULSEminus, rcd.Value1);
                    return;
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL2PULSEplus, rcd.Value1);
                    return;
                }
            }

            if(rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_TA_MUL_5))
            {
                if (rcd.TypeFlags.Flags.Contains(ETypeFlags.RCD_WAVE_BIAS_MINUS))
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL5PULSEminus, rcd.Value1);
                    return;
                }
                else
                {
                    setValue(MemoryStructure.ResultIdentificator.RCD_TaMANUAL5PULSEplus, rcd.Value1);
                    return;
                }
            }
        }

        /// <summary>
        /// True only for identifiers some record wrote, which tells an absent value apart from one
        /// stored as an empty string.
        /// </summary>
        public bool ContainsIDN(MemoryStructure.ResultIdentificator resultId)
        {
            return m_values.ContainsKey(resultId);
        }

        /// <summary>
        /// Returns string.Empty for identifiers no record wrote; use ContainsIDN when the
        /// difference matters.
        /// </summary>
        public string Value(NorveLor.Structures.Base.MemoryStructure.ResultIdentificator resultId)
        {
            if(m_values.ContainsKey(resultId))
            {
                return m_values[resultId];
            }
            return string.Empty;
        }

        /// <summary>
        /// Insert or overwrite; as the single write path, it is what gives later records priority
        /// over earlier ones.
        /// </summary>
        private void setValue(MemoryStructure.ResultIdentificator idn, string value)
        {
            if(m_values.ContainsKey(idn))
            {
                m_values[idn] = value;
            } else
            {
                m_values.Add(idn, value);
            }
        }
    }
}
