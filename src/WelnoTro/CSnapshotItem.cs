/*
 * Models one monitored device value. Raw bytes arrive through SetValue and are decoded into a
 * 64-bit _value according to the byte order. GetValue then clips that value with the bit mask,
 * shifts the selected field down and formats it as hex, binary or decimal text for the item's
 * type. Edits flow the other way: ParseString turns typed text into a number, the NewValue setter
 * saturates it to the type width and raises a write request, and ConfirmNewValueWrite makes it the
 * current value. The mask and its text form are kept in step by the MaskString setter and by the
 * Type setter, which must see the old type before eType changes; SaveToXml writes the item's
 * settings back into an XML node.
 */
using System;
using System.Text;
using System.Xml;
using MT_um;

namespace WelnoTro
{
    [Serializable]

    public class CSnapshotItem : IDisposable
    {
        /// <summary>
        /// Current raw value decoded from device bytes; set by SetValue and ConfirmNewValueWrite,
        /// and read by GetValue, IsZero and the BOOL status text.
        /// </summary>
        private UInt64 _value;
        private string strName;
        /// <summary>
        /// Display base used by _getValue: hex, binary or decimal.
        /// </summary>
        private view_repr vrRepr;
        private Boolean blNoError;
        private UInt32 intAddress;
        private Boolean bHexAddress;
        /// <summary>
        /// XML node the item belongs to; SaveToXml writes here when it is given null.
        /// </summary>
        private XmlNode oNode;
        /// <summary>
        /// Data type; it sets the bit width used in every mask, padding and saturation switch, so
        /// change it only through Type so the mask is adapted first.
        /// </summary>
        private Snapshot_type eType;
        /// <summary>
        /// Device space number compared against SnapshotItemSpaces; held as a plain int, so values
        /// outside 1 to 4 are stored as given.
        /// </summary>
        private Int32 iSpace;
        /// <summary>
        /// Texts shown for a BOOL whose _value is non-zero (true text) or zero (false text).
        /// </summary>
        private string sStatTrue;
        private string sStatFalse;
        /// <summary>
        /// Selects the bit field that is shown. It is clipped to the type width when set through
        /// Mask, but the constructor sets all 64 bits regardless of type.
        /// </summary>
        private UInt64 __mask;
        /// <summary>
        /// Text form of the mask in the notation the user typed, such as "00FF#H"; when it is
        /// empty, MaskString builds a fallback text from __mask.
        /// </summary>
        private string __maskString;
        /// <summary>
        /// Pending value awaiting a write, already saturated by the NewValue setter.
        /// </summary>
        private UInt64 __new_value;
        /// <summary>
        /// Raised by the NewValue setter when the pending value differs from _value, and lowered
        /// only by ConfirmNewValueWrite.
        /// </summary>
        private Boolean __request_to_write_value;
        /// <summary>
        /// Scale factor for INT16 and INT32 decimal display; _multiSet records whether Multi was
        /// ever assigned, because the default 1.0 alone does not switch the format.
        /// </summary>
        private Double _multi;
        private Boolean _multiSet;
        /// <summary>
        /// Identifier written as the XML id attribute inside braces.
        /// </summary>
        private ValueType _id;
        public Boolean State;

        /// <summary>
        /// Przestrzenie urzadzenia: 1 cewki, 2 wejscia binarne, 3 rejestry (holding), 4 rejestry wejsciowe.
        /// </summary>
        public enum SnapshotItemSpaces
        {
            /// <summary>
            /// BinaryOutput items accept only bit words in ParseString, and together with Counter
            /// they are the only spaces CanEdit allows.
            /// </summary>
            BinaryOutput = 1,
            BinaryInput = 2,
            Counter = 3,
            AnalogInput = 4
        }

        #region [ FUNCTIONS ]



        /// <summary>
        /// Accepts three notations and reports which one matched through type: decimal digits with
        /// an optional "#D" suffix, hex digits followed by "#H", or binary digits followed by "#B",
        /// with the suffix in any case. The decimal pattern is tried first, so "10" is ten. For
        /// example, "1F#h" gives 31 as Hex and "101#B" gives 5 as Bin; anything else throws.
        /// </summary>
        private static UInt64 _parseUserValue(string value, ref MaskType type)
        {
            System.Text.RegularExpressions.Regex
                hex = new System.Text.RegularExpressions.Regex("^(?<value>\\d+)(\\#D){0,1}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase),
                bin, dec;
            dec = new System.Text.RegularExpressions.Regex("^(?<value>[\\da-f]+)\\#H$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            bin = new System.Text.RegularExpressions.Regex("^(?<value>[01]+)\\#B$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);


            if (hex.IsMatch(value))
            {
                type = MaskType.Dec;
                // UInt64.Parse throws OverflowException for decimal text above UInt64.MaxValue.
                return UInt64.Parse(hex.Match(value).Groups["value"].Value);
            }
            else if (dec.IsMatch(value))
            {
                type = MaskType.Hex;
                // More than 16 hex digits overflow and throw here.
                return UInt64.Parse(dec.Match(value).Groups["value"].Value, System.Globalization.NumberStyles.HexNumber);
            }
            else if (bin.IsMatch(value))
            {
                type = MaskType.Bin;

                string vals;
                vals = bin.Match(value).Groups["value"].Value;
                UInt64 _r, _i;
                _r = 0;
                _i = 1;
                // Walks the digits from the last, least significant one, doubling the place value
                // at each step; "110" adds 2 and then 4 to give 6.
                for (int _j = vals.Length - 1; _j > -1; _j--)
                {
                    if (vals[_j] == '1')
                    { _r += _i; }
                    _i *= 2;
                }
                return _r;
            }
            else throw (new Exception("Invalid string"));
        }
        private void _setRequestToWriteValue()
        { __request_to_write_value = true; }
        /// <summary>
        /// Parses the user's mask text, stores it through Mask so it is clipped to the type width,
        /// then rebuilds __maskString in the same notation, padded to that width. For UINT16,
        /// "ff#h" gives Mask 0xFF and text "00FF#H", while "70000" gives Mask 0x1170 (70000 &amp;
        /// 0xFFFF = 4464) and "4464#D". Parse errors propagate to the MaskString setter.
        /// </summary>
        private void _maskOps(string mask)
        {
            UInt64 _mask = 0;
            MaskType type = default(MaskType);
            UInt64 val = _parseUserValue(mask, ref type);

            // Full-width mask of the current type; Unknown and any unlisted value leave it 0,
            // which makes the stored Mask 0.
            switch (eType)
            {
                case Snapshot_type.SNTYPE_BOOL: _mask = 0x1;
                    break;
                case Snapshot_type.SNTYPE_UINT16: _mask = 0xFFFF;
                    break;
                case Snapshot_type.SNTYPE_INT16: _mask = 0xFFFF;
                    break;
                case Snapshot_type.SNTYPE_UINT32: _mask = 0xFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_INT32: _mask = 0xFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_INT64: _mask = 0xFFFFFFFFFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_UINT64: _mask = 0xFFFFFFFFFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_FLOAT: _mask = 0xFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_UNKNOWN: break;
                case Snapshot_type.SNTYPE_DOUBLE: _mask = 0xFFFFFFFFFFFFFFFF;
                    break;
                default: break;
            }

            // Mask applies its own width clip, so after the next line __mask and val hold the same
            // bits.
            Mask = val;
            val = val & _mask;

            // The notation detected while parsing decides how the clipped value is written back.
            switch (type)
            {
                case MaskType.Dec: __maskString = String.Format("{0}#D", val);
                    break;
                case MaskType.Hex:
                    // Hex text is zero-padded to four digits per 16 bits of the type; BOOL gets no
                    // padding, and Unknown leaves __maskString as it was.
                    switch (eType)
                    {
                        case Snapshot_type.SNTYPE_BOOL: __maskString = String.Format("{0}#H", val);
                            break;
                        case Snapshot_type.SNTYPE_UINT16: __maskString = String.Format("{0:X4}#H", val);
                            break;
                        case Snapshot_type.SNTYPE_INT16: __maskString = String.Format("{0:X4}#H", val);
                            break;
                        case Snapshot_type.SNTYPE_UINT32: __maskString = String.Format("{0:X8}#H", val);
                            break;
                        case Snapshot_type.SNTYPE_INT32: __maskString = String.Format("{0:X8}#H", val);
                            break;
                        case Snapshot_type.SNTYPE_INT64: __maskString = String.Format("{0:X16}#H", val);
                            break;
                        case Snapshot_type.SNTYPE_UINT64: __maskString = String.Format("{0:X16}#H", val);
                            break;
                        case Snapshot_type.SNTYPE_FLOAT: __maskString = String.Format("{0:X8}#H", val);
                            break;
                        case Snapshot_type.SNTYPE_UNKNOWN: break;
                        case Snapshot_type.SNTYPE_DOUBLE: __maskString = String.Format("{0:X16}#H", val);
                            break;
                        default: break;
                    }
                    break;
                case MaskType.Bin:
                    UInt64 tmp;
                    string tmpStr;
                    tmpStr = "";
                    tmp = 1;
                    // Emits one digit per bit of the type width, most significant first: 16 digits
                    // for a UINT16 and one for a BOOL. For Unknown the width is zero, so only "#B"
                    // remains.
                    while ((tmp & _mask) > 0)
                    {
                        // The loop stops once tmp passes the top bit of _mask; for 64-bit types
                        // tmp wraps to 0 after the 64th doubling in unchecked arithmetic, which
                        // also ends it.
                        tmpStr = tmpStr.Insert(0, ((tmp & val) > 0) ? "1" : "0");
                        tmp *= 2;
                    }
                    __maskString = tmpStr + "#B";
                    break;
            }

        }
        /// <summary>
        /// Acts only when the type really changes and the old mask is the old type's full mask. The
        /// mask then becomes the new type's full mask, and its text is rebuilt in the notation
        /// parsed back from the current __maskString; a partial mask keeps its bits and text.
        /// Example: a UINT16 with mask 0xFFFF and text "FFFF#H" switched to UINT32 becomes
        /// 0xFFFFFFFF and "FFFFFFFF#H".
        /// </summary>
        private void _checkMaskOnTypeChange(Snapshot_type newType)
        {
            if (newType != eType)
            {
                Snapshot_type s_oldType;
                UInt64 fmask;
                MaskType m_oldType = default(MaskType);

                s_oldType = eType;

                // A freshly constructed item has the 64-bit all-ones mask with type BOOL, whose
                // full mask is 1, so its first type change keeps the mask and text untouched.
                if (_isFullMask(__mask, s_oldType) == true)
                {
                    switch (newType)
                    {
                        case Snapshot_type.SNTYPE_BOOL: fmask = 0x1;
                            break;
                        case Snapshot_type.SNTYPE_UINT16: fmask = 0xFFFF;
                            break;
                        case Snapshot_type.SNTYPE_INT16: fmask = 0xFFFF;
                            break;
                        case Snapshot_type.SNTYPE_UINT32: fmask = 0xFFFFFFFF;
                            break;
                        case Snapshot_type.SNTYPE_INT32: fmask = 0xFFFFFFFF;
                            break;
                        case Snapshot_type.SNTYPE_INT64: fmask = 0xFFFFFFFFFFFFFFFF;
                            break;
                        case Snapshot_type.SNTYPE_UINT64: fmask = 0xFFFFFFFFFFFFFFFF;
                            break;
                        case Snapshot_type.SNTYPE_FLOAT: fmask = 0xFFFFFFFF;
                            break;
                        case Snapshot_type.SNTYPE_DOUBLE: fmask = 0xFFFFFFFFFFFFFFFF;
                            break;
                        default: throw new Exception("Unknown snapshot typ");
                    }
                    // Only the notation is wanted here; the parsed value is discarded. A
                    // __maskString that no pattern accepts throws, leaving both type and mask
                    // unchanged.
                    _parseUserValue(__maskString, ref m_oldType);

                    __maskString = _createMask(fmask, m_oldType, newType);
                    __mask = fmask;
                }
            }


        }

        /// <summary>
        /// True only when value equals all ones across the type's width, such as 0xFFFF for INT16;
        /// for Unknown it compares against 0.
        /// </summary>
        bool _isFullMask(UInt64 value, Snapshot_type type)
        {
            UInt64 fm = 0;
            switch (type)
            {
                case Snapshot_type.SNTYPE_BOOL: fm = 0x1;
                    break;
                case Snapshot_type.SNTYPE_UINT16: fm = 0xFFFF;
                    break;
                case Snapshot_type.SNTYPE_INT16: fm = 0xFFFF;
                    break;
                case Snapshot_type.SNTYPE_UINT32: fm = 0xFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_INT32: fm = 0xFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_INT64: fm = 0xFFFFFFFFFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_UINT64: fm = 0xFFFFFFFFFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_FLOAT: fm = 0xFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_UNKNOWN: break;
                case Snapshot_type.SNTYPE_DOUBLE: fm = 0xFFFFFFFFFFFFFFFF;
                    break;
                default: break;
            }
            return value == fm;
        }
        /// <summary>
        /// Returns the all-ones mask for each type listed and throws for any type not listed.
        /// </summary>
        UInt64 _fullMask(Snapshot_type type)
        {
            switch (type)
            {
                case (Snapshot_type.SNTYPE_BOOL): return 0x1;
                case Snapshot_type.SNTYPE_UINT16: return 0xFFFF;
                case Snapshot_type.SNTYPE_INT16: return 0xFFFF;
                case Snapshot_type.SNTYPE_UINT32: return 0xFFFFFFFF;
                case Snapshot_type.SNTYPE_INT32: return 0xFFFFFFFF;
                case Snapshot_type.SNTYPE_INT64: return 0xFFFFFFFFFFFFFFFF;
                case Snapshot_type.SNTYPE_UINT64: return 0xFFFFFFFFFFFFFFFF;
                case Snapshot_type.SNTYPE_FLOAT: return 0xFFFFFFFF;
                default: throw new Exception("Unknown snapshot typ");
            }
        }
        /// <summary>
        /// Formats value clipped to the width of snType in the given base, padding hex to the
        /// type's width. For example, UINT32 0x1F gives "0000001F#H". A BOOL in hex is written with
        /// the "#D" suffix.
        /// </summary>
        string _createMask(UInt64 value, MaskType type, Snapshot_type snType)
        {
            UInt64 mask = 0;
            switch (snType)
            {
                case Snapshot_type.SNTYPE_BOOL: mask = 0x1;
                    break;
                case Snapshot_type.SNTYPE_UINT16: mask = 0xFFFF;
                    break;
                case Snapshot_type.SNTYPE_INT16: mask = 0xFFFF;
                    break;
                case Snapshot_type.SNTYPE_UINT32: mask = 0xFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_INT32: mask = 0xFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_INT64: mask = 0xFFFFFFFFFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_UINT64: mask = 0xFFFFFFFFFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_FLOAT: mask = 0xFFFFFFFF;
                    break;
                case Snapshot_type.SNTYPE_UNKNOWN: break;
                case Snapshot_type.SNTYPE_DOUBLE: mask = 0xFFFFFFFFFFFFFFFF;
                    break;
                default: break;
            }

            // The value is clipped to the type width before formatting, so 0x1FFFF as UINT16
            // becomes "FFFF#H".
            UInt64 val = mask & value;
            switch (type)
            {
                case MaskType.Dec: return String.Format("{0}#D", val);
                case MaskType.Hex:
                    switch (snType)
                    {
                        case Snapshot_type.SNTYPE_BOOL: return String.Format("{0}#D", val);
                        case Snapshot_type.SNTYPE_UINT16: return String.Format("{0:X4}#H", val);
                        case Snapshot_type.SNTYPE_INT16: return String.Format("{0:X4}#H", val);
                        case Snapshot_type.SNTYPE_UINT32: return String.Format("{0:X8}#H", val);
                        case Snapshot_type.SNTYPE_INT32: return String.Format("{0:X8}#H", val);
                        case Snapshot_type.SNTYPE_INT64: return String.Format("{0:X16}#H", val);
                        case Snapshot_type.SNTYPE_UINT64: return String.Format("{0:X16}#H", val);
                        case Snapshot_type.SNTYPE_FLOAT: return String.Format("{0:X8}#H", val);
                        case Snapshot_type.SNTYPE_UNKNOWN: break;
                        case Snapshot_type.SNTYPE_DOUBLE: return String.Format("{0:X16}#H", val);
                        default: break;
                    }
                    // Unknown and any unlisted type have no hex form here and throw.
                    throw new Exception("Error!");
                case MaskType.Bin:
                    UInt64 tmp;
                    string tmpStr;
                    tmpStr = "";
                    tmp = 1;
                    // As in _maskOps, tmp wraps to 0 after 64 doublings, which ends the loop for
                    // 64-bit types.
                    while ((tmp & mask) > 0)
                    {
                        tmpStr = tmpStr.Insert(0, ((tmp & val) > 0) ? "1" : "0");
                        tmp *= 2;
                    }
                    return tmpStr + "#B";
                default: throw new Exception("Error!");
            }
        }
        /// <summary>
        /// Reinterprets the low bytes of the raw value according to the type. UINT16 and UINT32 are
        /// read as unsigned. INT16 and INT32 are read as signed and scaled by Multi, but only once
        /// Multi has been set. INT64 is read as signed and UINT64 as unsigned. Returns null for
        /// Unknown.
        /// </summary>
        private string _getDecimalValue(UInt64 value)
        {
            // GetBytes and the typed readers below use the same machine byte order, so each reader
            // reinterprets the leading bytes; on a little-endian machine these are the low-order
            // bits, so 0x1_0000_FFFE as INT16 reads as -2.
            byte[] _rawValue = BitConverter.GetBytes(value);

            switch (eType)
            {
                // BOOL reads the stored _value rather than the argument, so masking does not affect
                // the status text.
                case Snapshot_type.SNTYPE_BOOL: return String.Format("{0}", (_value == 0) ? sStatFalse : sStatTrue);
                // The unsigned 16-bit and 32-bit types never apply Multi.
                case Snapshot_type.SNTYPE_UINT16: return String.Format("{0:D}", BitConverter.ToUInt16(_rawValue, 0));
                // Example: raw 0xFFFE as INT16 is -2, and with Multi 0.5 it shows as -1.00 in the
                // current culture's N format.
                case Snapshot_type.SNTYPE_INT16: return (_multiSet)
                        ? String.Format("{0:N}", _multi * BitConverter.ToInt16(_rawValue, 0))
                        : String.Format("{0:D}", BitConverter.ToInt16(_rawValue, 0));
                case Snapshot_type.SNTYPE_UINT32: return String.Format("{0:D}", BitConverter.ToUInt32(_rawValue, 0));
                case Snapshot_type.SNTYPE_INT32: return (_multiSet)
                        ? String.Format("{0:N}", _multi * BitConverter.ToInt32(_rawValue, 0))
                        : String.Format("{0:D}", BitConverter.ToInt32(_rawValue, 0));
                // The 64-bit integer types are never scaled.
                case Snapshot_type.SNTYPE_INT64: return String.Format("{0:D}", BitConverter.ToInt64(_rawValue, 0));
                case Snapshot_type.SNTYPE_UINT64: return String.Format("{0:D}", BitConverter.ToUInt64(_rawValue, 0));
                // Float and double are shown with up to 19 significant digits.
                case Snapshot_type.SNTYPE_FLOAT: return String.Format("{0:G19}", BitConverter.ToSingle(_rawValue, 0));
                case Snapshot_type.SNTYPE_UNKNOWN: break;
                case Snapshot_type.SNTYPE_DOUBLE: return String.Format("{0:G19}", BitConverter.ToDouble(_rawValue, 0));
                default: break;
            }


            return null;
        }
        /// <summary>
        /// Applies the mask, then shifts the mask and the value right together until the mask's
        /// lowest set bit reaches bit 0, so the selected field is shown on its own. Example: mask
        /// 0xF0 and value 0xAB give 0xA0, shifted four places to 0xA, which shows as "A#H" in hex.
        /// A zero mask shows 0.
        /// </summary>
        private string _getValue(UInt64 val)
        {
            UInt64 r_mask, ret_tmp;
            string ret = null;

            r_mask = __mask;

            ret_tmp = r_mask & val;


            if (r_mask != 0)
            {
                // An odd mask needs no shift; the loop always ends because the mask is non-zero on
                // this path.
                if ((r_mask & 0x1) == 0)
                    do
                    {
                        r_mask = r_mask >> 1;
                        ret_tmp = ret_tmp >> 1;
                    }
                    while ((r_mask & 0x1) == 0);
            }
            else
            {
                ret_tmp = 0;
            }
            switch (vrRepr)
            {
                // Hex output is not padded, so 0x0A shows as "A#H".
                case view_repr.HEX_repr: ret = String.Format("{0:X}#H", ret_tmp).ToUpper();
                    break;
                // Binary is padded to the full type width, not the mask width, so a 4-bit field of
                // a UINT16 still shows 16 digits.
                case view_repr.BIN_repr: ret = _getBinaryString((Int64)ret_tmp);
                    break;
                case view_repr.DEC_repr:
                    if (eType == Snapshot_type.SNTYPE_FLOAT)
                    {
                        // FLOAT in decimal ignores the mask and uses the low 32 bits of the
                        // given value, so GetNewValue shows the pending value.
                        float _r = BitConverter.ToSingle(BitConverter.GetBytes((Int32)val), 0);
                        ret = _r.ToString("G8");
                    }
                    else
                        ret = _getDecimalValue(ret_tmp);
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Builds binary digits by repeated division by two, least significant first, then
        /// left-pads them with zeros to the type width; 5 as UINT16 gives "0000000000000101". A
        /// negative remainder is counted as 1.
        /// </summary>
        private string _getBinaryString(Int64 val)
        {
            string s_ret;
            Int64 i_mod;
            int typeLen;

            switch (eType)
            {
                // The enum's default value throws before any digit is produced.
                case default(Snapshot_type): throw new Exception("#UNKNOWN");
                case Snapshot_type.SNTYPE_BOOL: typeLen = 1;
                    break;
                case Snapshot_type.SNTYPE_UINT16: typeLen = 16;
                    break;
                case Snapshot_type.SNTYPE_INT16: typeLen = 16;
                    break;
                case Snapshot_type.SNTYPE_UINT32: typeLen = 32;
                    break;
                case Snapshot_type.SNTYPE_INT32: typeLen = 32;
                    break;
                case Snapshot_type.SNTYPE_INT64: typeLen = 64;
                    break;
                case Snapshot_type.SNTYPE_UINT64: typeLen = 64;
                    break;
                case Snapshot_type.SNTYPE_FLOAT: typeLen = 32;
                    break;
                case Snapshot_type.SNTYPE_DOUBLE: typeLen = 64;
                    break;
                default: throw new Exception("#11");
            }

            s_ret = String.Empty;
            do
            {
                i_mod = val % 2;
                i_mod = (i_mod == -1) ? 1 : i_mod;
                s_ret = i_mod + s_ret;
                val = val / 2;
            } while (val != 0);

            if (s_ret == "")
                s_ret = "0";
            if (s_ret.Length < typeLen)
                do
                {
                    s_ret = "0" + s_ret;
                }
                while (s_ret.Length < typeLen);

            return s_ret;
        }


        #endregion

        #region [ PROPERTIES ]

        /// <summary>
        /// Stored as any boxed value type; SaveToXml writes its text form inside braces.
        /// </summary>
        public ValueType Id
        {
            get { return _id; }
            set { _id = value; }
        }

        #endregion

        #region [ PUBLIC MEMBERS ]

        /// <summary>
        /// Same parsing as ParseUserValue, but the notation that matched is discarded.
        /// </summary>
        public static UInt64 ParseValue(string value)
        {
            MaskType type = default(MaskType);
            return _parseUserValue(value, ref type);
        }
        /// <summary>
        /// Also reports the notation found, so a value can be formatted back in the base the user
        /// typed.
        /// </summary>
        public static UInt64 ParseUserValue(string value, ref MaskType type)
        {
            return _parseUserValue(value, ref type);
        }

        public String Name
        {
            get { return strName; }
            set { strName = value; }
        }
        /// <summary>
        /// Setting clips the value to the current type width, so set Type before Mask; 0x1FFFF
        /// stores 0xFFFF on a UINT16 and 0 on Unknown. Setting Mask alone does not update the mask
        /// text.
        /// </summary>
        public UInt64 Mask
        {
            get { return __mask; }
            set
            {
                UInt64 mask = 0;
                switch (eType)
                {
                    case Snapshot_type.SNTYPE_BOOL: mask = 0x1;
                        break;
                    case Snapshot_type.SNTYPE_UINT16: mask = 0xFFFF;
                        break;
                    case Snapshot_type.SNTYPE_INT16: mask = 0xFFFF;
                        break;
                    case Snapshot_type.SNTYPE_UINT32: mask = 0xFFFFFFFF;
                        break;
                    case Snapshot_type.SNTYPE_INT32: mask = 0xFFFFFFFF;
                        break;
                    case Snapshot_type.SNTYPE_INT64: mask = 0xFFFFFFFFFFFFFFFF;
                        break;
                    case Snapshot_type.SNTYPE_UINT64: mask = 0xFFFFFFFFFFFFFFFF;
                        break;
                    case Snapshot_type.SNTYPE_FLOAT: mask = 0xFFFFFFFF;
                        break;
                    case Snapshot_type.SNTYPE_UNKNOWN: break;
                    case Snapshot_type.SNTYPE_DOUBLE: mask = 0xFFFFFFFFFFFFFFFF;
                        break;
                    default: break;
                }
                __mask = mask & value;
            }
        }
        public String MaskString
        {
            get
            {
                // Falls back to the decimal digits of __mask, cut to the last N characters or
                // left-padded with zeros to N, where N is the type's bit width; mask 255 on a
                // UINT16 gives "0000000000000255".
                if (__maskString == null || __maskString.Length == 0)
                {
                    int maskStringLen;
                    string s_mask = System.Convert.ToString(__mask);

                    switch (eType)
                    {
                        case Snapshot_type.SNTYPE_BOOL: maskStringLen = 1;
                            break;
                        case Snapshot_type.SNTYPE_UINT16: maskStringLen = 16;
                            break;
                        case Snapshot_type.SNTYPE_INT16: maskStringLen = 16;
                            break;
                        case Snapshot_type.SNTYPE_UINT32: maskStringLen = 32;
                            break;
                        case Snapshot_type.SNTYPE_INT32: maskStringLen = 32;
                            break;
                        case Snapshot_type.SNTYPE_INT64: maskStringLen = 64;
                            break;
                        case Snapshot_type.SNTYPE_UINT64: maskStringLen = 64;
                            break;
                        case Snapshot_type.SNTYPE_FLOAT: maskStringLen = 32;
                            break;
                        // Unknown has no width, so the fallback text throws.
                        case Snapshot_type.SNTYPE_UNKNOWN: throw new Exception("Unkown snapshot type");
                        case Snapshot_type.SNTYPE_DOUBLE: maskStringLen = 64;
                            break;
                        default: throw new Exception("Unkown snapshot type");
                    }
                    if (s_mask.Length > maskStringLen)
                        s_mask = s_mask.Substring(s_mask.Length - maskStringLen, maskStringLen);
                    if (s_mask.Length < maskStringLen)
                        do
                        {
                            s_mask = "0" + s_mask;
                        }
                        while (s_mask.Length < maskStringLen);
                    return s_mask;
                }
                else
                {
                    return __maskString;
                }
            }
            // On a parse error it falls back to the all-ones hex mask, which _maskOps then clips
            // to the type width, giving "FFFF#H" for a UINT16. That fallback text always parses,
            // so the recursion goes only one level deep.
            set
            {
                try
                {
                    _maskOps(value);
                }
                catch (Exception)
                {
                    MaskString = "FFFFFFFFFFFFFFFF#H";
                }
            }
        }
        public UInt32 Address
        {
            get { return intAddress; }
            set { intAddress = value; }
        }
        public Boolean HexAddress
        {
            get { return bHexAddress; }
            set { bHexAddress = value; }
        }
        public UInt64 NewValue
        {
            get { return __new_value; }
            set
            {
                // The comparison uses the unsaturated input. The flag is only ever raised here, so
                // setting back the current value leaves an earlier request raised until
                // ConfirmNewValueWrite.
                if (_value != value)
                    __request_to_write_value = true;

                byte[] _rawValue = BitConverter.GetBytes(value);
                __new_value = value;
                switch (eType)
                {
                    // BOOL, the 64-bit types, FLOAT, DOUBLE and Unknown values are stored
                    // unchanged, so a BOOL can hold any 64-bit value.
                    case Snapshot_type.SNTYPE_BOOL:
                        break;
                    case Snapshot_type.SNTYPE_UINT16:
                    case Snapshot_type.SNTYPE_INT16:
                        #region
                        // Values beyond 16 bits saturate to 0xFFFF for UINT16 and 0x7FFF for INT16.
                        // In-range values are stored unchanged, so an INT16 can still hold up to
                        // 0xFFFF.
                        if (BitConverter.ToUInt64(_rawValue, 0) > 0xFFFF)
                        {
                            __new_value = (eType == Snapshot_type.SNTYPE_UINT16) ? (UInt32)0xFFFF : (UInt32)0x7FFF;
                        }
                        #endregion
                        break;
                    case Snapshot_type.SNTYPE_UINT32:
                    case Snapshot_type.SNTYPE_INT32:
                        #region
                        if (BitConverter.ToUInt64(_rawValue, 0) > UInt32.MaxValue)
                        {
                            // UINT32 saturates at 0xFFFFFFFF and INT32 at 0x7FFFFFFF.
                            __new_value = (eType == Snapshot_type.SNTYPE_UINT32) ? (UInt64)0xFFFFFFFF : 0x7FFFFFFF;
                        }
                        #endregion
                        break;
                    case Snapshot_type.SNTYPE_INT64:
                    case Snapshot_type.SNTYPE_UINT64:
                        break;
                    
                    case Snapshot_type.SNTYPE_FLOAT:
                        break;
                    
                    case Snapshot_type.SNTYPE_UNKNOWN: break;
                    
                    case Snapshot_type.SNTYPE_DOUBLE:
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Read-only; only the NewValue setter raises it and only ConfirmNewValueWrite lowers it.
        /// </summary>
        public Boolean RequestToWriteValue
        {
            get { return __request_to_write_value; }
        }
        public view_repr Repr
        {
            get { return vrRepr; }
            set { vrRepr = value; }
        }
        public Boolean NoError
        {
            get { return blNoError; }
            set { blNoError = value; }
        }
        public XmlNode Node
        {
            get { return oNode; }
            set { oNode = value; }
        }
        /// <summary>
        /// The mask is adapted before eType changes. With a full mask, switching to Unknown
        /// throws.
        /// </summary>
        public Snapshot_type Type
        {
            get { return eType; }
            set
            {
                _checkMaskOnTypeChange(value);
                eType = value;
            }
        }
        /// <summary>
        /// Plain int compared with SnapshotItemSpaces; it decides what ParseString accepts and
        /// whether CanEdit can be true.
        /// </summary>
        public Int32 Space
        {
            get { return iSpace; }
            set { iSpace = value; }
        }
        public string StatusName_true
        {
            get { return sStatTrue; }
            set { sStatTrue = value; }
        }
        public string StatusName_false
        {
            get { return sStatFalse; }
            set { sStatFalse = value; }
        }
        /// <summary>
        /// The item is editable only when the mask covers every bit of the type width and the space
        /// is Counter (3) or BinaryOutput (1). For 64-bit types the loop builds a value of all
        /// ones.
        /// </summary>
        public Boolean CanEdit
        {
            get
            {
                int typeLen;

                switch (eType)
                {
                    case Snapshot_type.SNTYPE_BOOL: typeLen = 1;
                        break;
                    case Snapshot_type.SNTYPE_UINT16: typeLen = 16;
                        break;
                    case Snapshot_type.SNTYPE_INT16: typeLen = 16;
                        break;
                    case Snapshot_type.SNTYPE_UINT32: typeLen = 32;
                        break;
                    case Snapshot_type.SNTYPE_INT32: typeLen = 32;
                        break;
                    case Snapshot_type.SNTYPE_INT64: typeLen = 64;
                        break;
                    case Snapshot_type.SNTYPE_UINT64: typeLen = 64;
                        break;
                    case Snapshot_type.SNTYPE_FLOAT: typeLen = 32;
                        break;
                    case Snapshot_type.SNTYPE_UNKNOWN: throw new Exception("Unkown snapshot type");
                    case Snapshot_type.SNTYPE_DOUBLE: typeLen = 64;
                        break;
                    default: throw new Exception("Unkown snapshot type");
                }

                UInt64 tmp_mask;
                tmp_mask = 0;
                // Shifts in one 1 bit per bit of width, so 16 rounds give 0xFFFF.
                for (int i = 0; i < typeLen; i++)
                {
                    tmp_mask = (tmp_mask * 2) + 1;
                }

                // Only the bits within the type width are checked, so extra mask bits above it do
                // not matter, and the constructor's 64-bit mask counts as full for every type.
                if (((__mask & tmp_mask) == tmp_mask) && (iSpace == (int)SnapshotItemSpaces.Counter || iSpace == (int)SnapshotItemSpaces.BinaryOutput))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Reads the current value, not the pending one.
        /// </summary>
        public Boolean IsZero
        {
            get { return _value == 0; }
        }
        /// <summary>
        /// Any assignment, even 1.0, switches INT16 and INT32 decimal output to the N format, so 5
        /// shows as 5.00 under a culture with two decimals; nothing switches it back.
        /// </summary>
        public Double Multi
        {
            get { return _multi; }
            set
            {
                _multi = value;
                _multiSet = true;
            }
        }

        #endregion

        #region [ SAVE TO XML ]

        /// <summary>
        /// For each setting, updates the child that Mon_Utils.GetXmlNodeByName finds, or else sets
        /// the text on the node Mon_Utils.CreateXmlChild returns. A null DestNode means the item's
        /// own Node.
        /// </summary>
        public void SaveToXml(XmlNode DestNode)
        {
            XmlNode destination;
            if (DestNode == null)
                destination = oNode;
            else
                destination = DestNode;


            XmlNode nameNode, addrNode, reprNode, spaceNode, typeNode, showAddAsNode, maskNode;


            if ((nameNode = Mon_Utils.GetXmlNodeByName(destination, "Name")) == null)
                Mon_Utils.CreateXmlChild(destination, "Name").InnerText = strName;
            else
                nameNode.InnerText = strName;

            // The id attribute is added only when missing; its value is _id inside braces, so an
            // _id printing as 42 is written as {42}.
            if (destination.Attributes["id"] == null)
            {
                destination.Attributes.Append(destination.OwnerDocument.CreateAttribute("id"));
            }
            destination.Attributes["id"].Value = String.Format("{{{0}}}", _id);






            if ((addrNode = Mon_Utils.GetXmlNodeByName(destination, "Address")) == null)
                Mon_Utils.CreateXmlChild(destination, "Address").InnerText = System.Convert.ToString(intAddress);
            else
                addrNode.InnerText = System.Convert.ToString(intAddress);


            // Any representation other than the three known ones is saved as "#unknown".
            if ((reprNode = Mon_Utils.GetXmlNodeByName(destination, "Representation")) == null)
                Mon_Utils.CreateXmlChild(destination, "Representation").InnerText = (vrRepr == view_repr.HEX_repr) ? "Hex" :
                            ((vrRepr == view_repr.BIN_repr) ? "Bin" :
                            (vrRepr == view_repr.DEC_repr) ? "Dec" : "#unknown");
            else
                reprNode.InnerText = (vrRepr == view_repr.HEX_repr) ? "Hex" :
                            ((vrRepr == view_repr.BIN_repr) ? "Bin" :
                            (vrRepr == view_repr.DEC_repr) ? "Dec" : "#unknown");

            if ((spaceNode = Mon_Utils.GetXmlNodeByName(destination, "Space")) == null)
                Mon_Utils.CreateXmlChild(destination, "Space").InnerText = System.Convert.ToString(iSpace);
            else
                spaceNode.InnerText = System.Convert.ToString(iSpace);


            if ((typeNode = Mon_Utils.GetXmlNodeByName(destination, "Type")) == null)
                Mon_Utils.CreateXmlChild(destination, "Type").InnerText = Mon_Utils.SnapshotTypeToString(eType);
            else
                typeNode.InnerText = Mon_Utils.SnapshotTypeToString(eType);


            if ((showAddAsNode = Mon_Utils.GetXmlNodeByName(destination, "ShowAddAsHex")) == null)
                Mon_Utils.CreateXmlChild(destination, "ShowAddAsHex").InnerText = bHexAddress ? "True" : "False";
            else
                showAddAsNode.InnerText = bHexAddress ? "True" : "False";

            // The mask goes through the MaskString getter, so an empty mask text is saved as the
            // padded decimal fallback.
            if ((maskNode = Mon_Utils.GetXmlNodeByName(destination, "Mask")) == null)
                Mon_Utils.CreateXmlChild(destination, "Mask").InnerText = MaskString;
            else
                maskNode.InnerText = MaskString;

            // Status texts are handed separately to Mon_Utils.SaveStatusToXml.
            Mon_Utils.SaveStatusToXml(destination, sStatTrue, sStatFalse);

        }
        #endregion

        /// <summary>
        /// Parses typed input according to the space. BinaryOutput (1) accepts only true, false, 0
        /// or 1. Counter (3) tries decimal, then hex, then the bit words, then a float whose 32-bit
        /// pattern is returned in the low bytes. Any other space throws.
        /// </summary>
        public long ParseString(string value)
        {
            byte[] tmp_byte;
            byte[] _rawValue = new byte[16];

            // This local _value hides the field, so parsing never changes the item's stored value.
            Int64 _value = 0;
            System.Text.RegularExpressions.Regex
                patternDec = new System.Text.RegularExpressions.Regex(@"^(?<1>\d+)(\#d)*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase),
                patternHex = new System.Text.RegularExpressions.Regex(@"^(0x)*(?<1>[1234567890abcdef]+)(\#h)*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase),
                patternSBit = new System.Text.RegularExpressions.Regex(@"^(?<1>(true)|(false)|([01]))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            System.Text.RegularExpressions.Match
                matchDec, matchHex, matchSBit;

            Single tmp_float;

            // Spaces other than BinaryOutput and Counter fall out of the switch to the throw at
            // the end.
            switch (iSpace)
            {
                case (int)SnapshotItemSpaces.BinaryOutput:
                    {
                        matchSBit = patternSBit.Match(value);
                        if (matchSBit.Success)
                        {
                            string _s = matchSBit.Groups["1"].Value.ToLower();
                            return (_s == "true" || _s == "1") ? 1 : 0;
                        }
                        else throw new Exception("Error!");
                    }
                case (int)SnapshotItemSpaces.Counter:
                    {
                        matchDec = patternDec.Match(value);
                        matchHex = patternHex.Match(value);
                        matchSBit = patternSBit.Match(value);
                        // Decimal is checked first, so "10" is ten even though it also matches the
                        // hex pattern. The hex pattern ignores case: "ff", "FF#H" and "0x1F" match.
                        if (matchDec.Success)
                        {
                            // Int64.Parse throws OverflowException for digits beyond
                            // Int64.MaxValue, and the hex and float paths are then not tried.
                            _value = Int64.Parse(matchDec.Groups["1"].Value);
                            return _value;
                        }
                        if (matchHex.Success)
                        {
                            // The capture drops the optional "0x" prefix and "#h" suffix, since
                            // AllowHexSpecifier expects bare digits. Up to 16 digits fit, and 16
                            // digits with the top bit set come back negative, so
                            // "FFFFFFFFFFFFFFFF" gives -1.
                            _value = Int64.Parse(matchHex.Groups["1"].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
                            return _value;
                        }
                        if (matchSBit.Success)
                        {
                            string _s = matchSBit.Groups["1"].Value.ToLower();
                            return (_s == "true" || _s == "1") ? 1 : 0;
                        }


                        #region [ TRY PARSE AS FLOAT ]
                        // Single.Parse uses the current culture's number format and throws for
                        // text it cannot read. Example: 1.0f has the bit pattern 0x3F800000,
                        // returned as 1065353216.
                        tmp_float = Single.Parse(value);
                        tmp_byte = BitConverter.GetBytes(tmp_float);
                        // ToInt64 reads only the first 8 of these 16 bytes; the 4 above the float
                        // stay zero, so the result is never negative.
                        _rawValue = new byte[16];
                        Array.Copy(tmp_byte, 0, _rawValue, 0, tmp_byte.Length);

                        return BitConverter.ToInt64(_rawValue, 0);
                        #endregion
                    }
            }
            throw new Exception("Error!");                      
        }
        /// <summary>
        /// Commits the pending value: afterwards GetValue shows what GetNewValue showed, and
        /// RequestToWriteValue is false.
        /// </summary>
        public void ConfirmNewValueWrite()
        {
            __request_to_write_value = false;
            _value = __new_value;
        }
        /// <summary>
        /// Bit width of a type; Unknown and unlisted types throw.
        /// </summary>
        public static int GetTypeLen(Snapshot_type type)
        {
            switch (type)
            {
                case Snapshot_type.SNTYPE_BOOL: return 1;
                case Snapshot_type.SNTYPE_UINT16: return (16);
                case Snapshot_type.SNTYPE_INT16: return (16);
                case Snapshot_type.SNTYPE_UINT32: return (32);
                case Snapshot_type.SNTYPE_INT32: return (32);
                case Snapshot_type.SNTYPE_INT64: return (64);
                case Snapshot_type.SNTYPE_UINT64: return (64);
                case Snapshot_type.SNTYPE_FLOAT: return (32);
                case Snapshot_type.SNTYPE_UNKNOWN: break;
                case Snapshot_type.SNTYPE_DOUBLE: return (64);
                default: break;
            }
            throw new Exception("Unkown snapshot type");
        }
        /// <summary>
        /// Counts in 16-bit units: UINT16 is 1, UINT32 and FLOAT are 2, and the 64-bit types are 4.
        /// BOOL also counts as 1.
        /// </summary>
        public static int GetTypeByteLen(Snapshot_type type)
        {
            switch (type)
            {
                case Snapshot_type.SNTYPE_BOOL: return 1;
                case Snapshot_type.SNTYPE_UINT16: return 1;
                case Snapshot_type.SNTYPE_INT16: return 1;
                case Snapshot_type.SNTYPE_UINT32: return 2;
                case Snapshot_type.SNTYPE_INT32: return 2;
                case Snapshot_type.SNTYPE_INT64: return 4;
                case Snapshot_type.SNTYPE_UINT64: return 4;
                case Snapshot_type.SNTYPE_FLOAT: return 2;
                case Snapshot_type.SNTYPE_UNKNOWN: break;
                case Snapshot_type.SNTYPE_DOUBLE: return 4;
                default: break;
            }
            throw new Exception("Unkown snapshot type");
        }
        /// <summary>
        /// GetValue and GetNewValue both go through _getValue, so the mask, representation and
        /// Multi apply alike to the current and pending values.
        /// </summary>
        public string GetValue()
        {
            return _getValue(_value);
        }
        public string GetNewValue()
        {
            return _getValue(__new_value);
        }
        //
        //default ctor.
        //
        public CSnapshotItem()
        {
            // Defaults describe a decimal BOOL in the BinaryInput space, which CanEdit reports as
            // not editable, with status texts "T" and "F", a 64-bit all-ones mask and its hex
            // text.
            strName = "";
            intAddress = 0;
            vrRepr = view_repr.DEC_repr;
            State = false;
            oNode = null;
            eType = Snapshot_type.SNTYPE_BOOL;
            iSpace = (int)SnapshotItemSpaces.BinaryInput;
            bHexAddress = false;
            sStatFalse = "F";
            sStatTrue = "T";
            blNoError = false;
            __maskString = @"FFFFFFFFFFFFFFFF#H";
            __mask = 0xFFFFFFFFFFFFFFFF;
            __request_to_write_value = false;
            _multi = 1.0;
            _multiSet = false;

        }

        private void _releaseName()
        {
            strName = null;
        }

        /// <summary>
        /// Replaces the current value directly, without touching the pending value or the write
        /// request.
        /// </summary>
        public void SetValue(UInt64 value)
        {
            _value = value;
        }
        /// <summary>
        /// Decodes one value from a block holding several: the vallen bytes starting at index no *
        /// bytesperval, so no 2 with bytesperval 4 starts at byte 8. Reading past the end of tab
        /// throws IndexOutOfRangeException. Only values of at most 8 bytes update _value; longer
        /// ones leave it unchanged, and an unlisted endian stores 0.
        /// </summary>
        public void SetValue(
            byte[] tab, 
            UInt32 no, 
            UInt32 bytesperval, 
            UInt32 vallen, 
            EndianType endian)
        {
            UInt64 value;
            byte[] _rawData;

            _rawData = new byte[vallen];

            //copy entered block to temporary collection
            UInt32 i;
            i = 0;
            // A zero vallen skips the copy and decodes to 0.
            if (i < vallen)
                do
                {
                    _rawData[i] = tab[(no * bytesperval) + i];
                    i++;
                }
                while (i < vallen);

            value = 0;

            // Little: the first byte is least significant, so [0x34,0x12] gives 0x1234. Big:
            // the first byte is most significant, giving 0x3412 for the same bytes. Mixed: 16-bit
            // pairs are taken from the end, each pair high byte first, with later pairs shifted
            // up, so [0x12,0x34,0x56,0x78] gives 0x56781234.
            if (_rawData.Length <= 8)
            {
                if (endian == EndianType.Little)
                {
                    int val1;
                    int j;
                    val1 = 0;
                    j = _rawData.Length;
                    if (0 < j)
                    {
                        int val2;
                        val2 = 0;
                        do
                        {
                            // Byte i lands at bit 8 * i.
                            value |= ((UInt64)_rawData[val1] << val2);
                            val1++;
                            val2 += 8;
                        }
                        while (val1 < j);
                    }
                }
                else if (EndianType.Big == endian)
                {
                    int val1;
                    int j;
                    val1 = 0;
                    j = _rawData.Length;
                    if (0 < j)
                        do
                        {
                            // Each byte shifts the earlier ones up by 8, so the first byte ends up
                            // most significant.
                            value = (UInt32)_rawData[val1] | (value << 8);
                            val1++;
                        }
                        while (val1 < j);
                }
                else if (EndianType.Mixed == endian)
                {
                    int val1;
                    val1 = _rawData.Length - 1;
                    if (val1 > -1)
                        do
                        {
                            value = (((UInt64)(_rawData[val1 - 1] << 8) | (UInt32)_rawData[val1]) | (value << 16));
                            val1 += -2;
                        }
                        while (val1 > -1);
                }
                
                _value = value;
            }
        }
        /// <summary>
        /// Same decoding as the block overload, applied to all of tab; more than 8 bytes leaves
        /// _value unchanged. Example: Big with [0x00,0x01,0x00] gives 0x100.
        /// </summary>
        public void SetValue(byte[] tab, EndianType endian)
        {
            UInt64 value;

            value = 0;

            var v = tab.Length;
            if (v <= 8)
            {
                if (endian == EndianType.Little)
                {
                    int i1;
                    i1 = 0;
                    var i2 = v;
                    if (0 < i2)
                    {
                        int i3;
                        i3 = 0;
                        do
                        {
                            value |= ((UInt64)tab[i1] << i3);
                            i1++;
                            i3 += 8;
                        }
                        while (i1 < i2);
                    }
                }
                else if (EndianType.Big == endian)
                {
                    int i1;
                    i1 = 0;
                    var i2 = v;
                    if (0 < i2)
                        do
                        {
                            value = (UInt32)tab[i1] | (value << 8);
                            i1++;
                        }
                        while (i1 < i2);
                }
                else if (EndianType.Mixed == endian)
                {
                    int i1;
                    i1 = v - 1;
                    if (i1 > -1)
                        do
                        {
                            value = ((UInt64)(tab[i1 - 1] << 8) | (UInt32)tab[i1]) | (value << 16);
                            i1 += -2;
                        }
                        while (i1 > -1);
                }

                _value = value;
            }
        }


        /// <summary>
        /// Dispose(true) only clears the name; the false path does nothing.
        /// </summary>
        protected virtual void Dispose(bool bitIsReal)
        {
            if (bitIsReal)
            {
                strName = null;
            }
        }

        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
