namespace WelnoTro
{
    /// <summary>
    ///     Kolejnosc bajtow w danych urzadzenia (GENERAL/Endian w szablonie).
    ///     Little: first byte least significant; Big: first byte most significant;
    ///     Mixed: 16-bit registers high byte first, the first register the low word.
    /// </summary>
    public enum EndianType
    {
        Little,
        Big,
        Mixed
    }

    /// <summary>
    ///     Podstawa, w jakiej uzytkownik wpisal maske (#D, #H, #B).
    /// </summary>
    public enum MaskType
    {
        Dec,
        Hex,
        Bin
    }

    /// <summary>
    ///     Rodzaj pinu sterownika (z tablicy RESOURCE/PINS pliku .mtc).
    /// </summary>
    public enum PINNODETYPE
    {
        UNKNOWN,
        INPUT,
        OUTPUT,
        MIX,
        TMS_MODE,
        PARAMETER,
        NONE,
        Unknown,
        Unresolved,
        BinaryInput,
        BinaryOutput,
        CounterTrigger,
        SyncMaster
    }

    /// <summary>
    ///     Ostatnio wybrana grupa zasobow w drzewie; 0 oznacza, ze zadna nie byla wybrana.
    /// </summary>
    public enum SelectedNode
    {
        BinaryInputsNode = 1,
        BinaryOutputsNode,
        CountersNode,
        AnalogInputsNode,
        BuildInSnapshotsNode,
        FlowSnapshotsNode,
        OneWireSnapshotsNode,
        RFIDSnapshotsNode,
        AnalogSnapshotsNode
    }
}
