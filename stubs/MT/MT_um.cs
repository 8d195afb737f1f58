// Stand-in for the host program's MT_um enumerations: the host program can't be had (see README.md).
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
        SNTYPE_DOUBLE = 10
    }

    /// <summary>How a value is shown: hexadecimal, binary or decimal.</summary>
    public enum view_repr
    {
        UNKNOWN_repr = 0,
        HEX_repr = 1,
        BIN_repr = 2,
        DEC_repr = 3
    }
}
