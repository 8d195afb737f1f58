// Stand-in for the host program's MT_um enumerations: the host program can't be had (see README.md).
// One value a kind of data; the other names of a value are the ones the plug-in's files use for it.
namespace MT_um
{
    /// <summary>Data type of a monitored parameter.</summary>
    public enum Snapshot_type
    {
        SNTYPE_UNKNOWN = 0,
        SNTYPE_BOOL = 1,
        SNTYPE_UINT16 = 2,
        SNTYPE_INT16 = 3,
        SNTYPE_UINT32 = 4,
        SNTYPE_INT32 = 5,
        SNTYPE_UINT64 = 6,
        SNTYPE_INT64 = 7,
        SNTYPE_FLOAT = 8,
        SNTYPE_STRING = 9,
        SNTYPE_DOUBLE = 10,

        Unknown = SNTYPE_UNKNOWN,
        Bit = SNTYPE_BOOL, snp_bit = SNTYPE_BOOL, SNAPSHOT_AC = SNTYPE_BOOL, Boolean_bit = SNTYPE_BOOL,
        Boolean_mask = SNTYPE_BOOL, BINARY = SNTYPE_BOOL,
        Word = SNTYPE_UINT16, UInt16 = SNTYPE_UINT16, snp_word = SNTYPE_UINT16, SNAPSHOT_AI = SNTYPE_UINT16,
        COUNTER16 = SNTYPE_UINT16,
        Restw = SNTYPE_INT16, Int16 = SNTYPE_INT16, snp_int = SNTYPE_INT16, SPECIAL1 = SNTYPE_INT16,
        Dword = SNTYPE_UINT32, UInt32 = SNTYPE_UINT32, snp_dword = SNTYPE_UINT32, COUNTER32 = SNTYPE_UINT32,
        Restdw = SNTYPE_INT32, Int32 = SNTYPE_INT32, snp_real = SNTYPE_INT32, TIME = SNTYPE_INT32,
        Restqw = SNTYPE_UINT64, UInt64 = SNTYPE_UINT64, snp_qword = SNTYPE_UINT64, COUNTER64 = SNTYPE_UINT64,
        Qword = SNTYPE_INT64, Int64 = SNTYPE_INT64, snp_lreal = SNTYPE_INT64, DATETIME = SNTYPE_INT64,
        Single = SNTYPE_FLOAT, Int8 = SNTYPE_FLOAT, snp_byte = SNTYPE_FLOAT, SNAPSHOT_UD = SNTYPE_FLOAT,
        FLOAT = SNTYPE_FLOAT, FLOAT32 = SNTYPE_FLOAT,
        Float = SNTYPE_STRING,
        Double = SNTYPE_DOUBLE, UInt8 = SNTYPE_DOUBLE, snp_string = SNTYPE_DOUBLE, DOUBLE = SNTYPE_DOUBLE
    }

    /// <summary>How a value is shown: hexadecimal, binary or decimal.</summary>
    public enum view_repr
    {
        UNKNOWN_repr = 0,
        HEX_repr = 1,
        BIN_repr = 2,
        DEC_repr = 3,

        View_Hex = HEX_repr, view_hex = HEX_repr, VIEW_REPR_HEX = HEX_repr, HEX = HEX_repr, REP_HEX = HEX_repr,
        View_Bin = BIN_repr, view_bin = BIN_repr, VIEW_REPR_BIN = BIN_repr, BIN = BIN_repr, REP_BIN = BIN_repr,
        View_Dec = DEC_repr, view_dec = DEC_repr, VIEW_REPR_DEC = DEC_repr, DEC = DEC_repr, REP_DEC = DEC_repr,
        decimal_repr = DEC_repr, Boolean = DEC_repr
    }
}
