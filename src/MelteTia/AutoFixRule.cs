/*
 * Holds one serializable auto-fix rule: the system, part type, family and symbol it applies to,
 * the field it targets, and whether that field takes the fixed Value or the listed Properties with
 * their Multipliers and Additions.
 */
using static MelteTia.Data.Product;
using System;

namespace MelteTia
{
    [Serializable]
    public class AutoFixRule
    {
        public enum RuleType
        {
            UseValue = 0,
            UseProperty = 1
        }

        public RuleType Type;

        public SystemType System;

        public string PartType;

        public string Family;

        public string Symbol;

        public string FieldName;

        public string Value;

        public string[] Properties;

        public string[] Multipliers;

        public string[] Additions;
    }
}
