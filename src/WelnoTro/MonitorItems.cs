using System;
using System.Xml;
using System.Runtime.ExceptionServices;
using System.Windows.Forms.VisualStyles;
using MT_um;


namespace WelnoTro
{
    /// <summary>
    /// Data as bytes,
    /// EndianType as selected for bytes
    /// As[Int,UInt][16,32,64]
    /// functions return value in selected endian type.
    /// </summary>
    public class CMonitorValue
    {
        private byte[] _value;
        private EndianType _endian;

        public CMonitorValue(byte[] value, EndianType endian)
        {
            // A private copy is made, so reordering the bytes below never changes the caller's
            // array.
            _value = new byte[value.Length];
            value.CopyTo(_value, 0);

            _endian = endian;

            switch (endian)
            {
                // The whole array is reversed, so BitConverter reads it in the host's order on a
                // little-endian machine. Example: {0x12,0x34} becomes {0x34,0x12}, and asUInt16
                // gives 0x1234.
                case EndianType.Big:
                    Array.Reverse(_value);
                    break;

                // Each byte pair is swapped: {A,B,C,D} becomes {B,A,D,C}. With an odd length, the
                // last byte stays in place.
                case EndianType.Mixed:
                    for (int i = 1; i < _value.Length; i += 2)
                    {
                        byte tmp = _value[i];
                        _value[i] = _value[i - 1];
                        _value[i - 1] = tmp;

                    }
                    break;
                // Little-endian bytes are kept exactly as they arrived.
                case EndianType.Little:
                    break;
            }
        }

        public UInt16 asUInt16
        {
            // All getters read from index 0 and need at least 2, 4 or 8 bytes. With fewer bytes
            // BitConverter throws, and any extra bytes are ignored.
            get { return BitConverter.ToUInt16(_value, 0); }
        }
        public Int16 asInt16
        {
            get { return BitConverter.ToInt16(_value, 0); }
        }
        public UInt32 asUInt32
        {
            get { return BitConverter.ToUInt32(_value, 0); }
        }
        public Int32 asInt32
        {
            get { return BitConverter.ToInt32(_value, 0); }
        }
        public UInt64 asUInt64
        {
            // Example: with 8 bytes, only asUInt64 and asInt64 use all of them. The smaller
            // getters read only the first bytes after reordering.
            get { return BitConverter.ToUInt64(_value, 0); }
        }
        public Int64 asInt64
        {
            get { return BitConverter.ToInt64(_value, 0); }
        }
    }

	public class CIdXmlItem
    {
        private ValueType _id;
        private XmlNode _node;

        public ValueType Id { get { return _id; } set { _id = value; } }
        public XmlNode Node { get { return _node; } set { _node = value; } }

        /// <summary>
        /// This pairs an id with its XML configuration entry. Neither value is checked, so both may
        /// be null.
        /// </summary>
        public CIdXmlItem(ValueType id, XmlNode node) { _id = id; _node = node; }
    }

    // This class for the CollectedValuesForm
    public class CBinaryIOItem : IDisposable
    {
        // Fields
        private string strName;          // The signal name
		private string strFriendlyName;		// Name for the report.
        // The status names for 1 and 0
        private string sStatTrue;        // status for 1
        private string sStatFalse;       // status for 0

        private bool bValue;             // Actual value
        private bool bNewValue;          // Field for new value
        private bool bNewValueChanged;   // Indicator for change
        private uint shAddress;          // MODBUS address
        private bool blNoError;          // Response

        private XmlNode oNode;           // xml node
		private ValueType _id;
        // constructors
        public CBinaryIOItem()
        {
            // standard
            // init the fields
            // init the value's with default values
            sStatTrue = "true";
			sStatFalse = "false";

            strName = "??";             // Default value should be overide
            strFriendlyName = "";		// Empty = no friendly no print.
            bValue = false;             // Default value should be overide
            // The address starts at 8, not 0, until the configuration sets it.
            shAddress = 8;              // Default value should be overide
            oNode = null;
            bNewValueChanged = false;
        }

        // functions
        // Called from Dispose Function
		private void ReleaseResources()
        {
            // Release resources used
            strName = null;
        }

        private void InitializeFields()
        {
        }

        /// <summary>
        /// Call this after the pending NewValue has been sent. It clears ValueChanged, so the same
        /// value is not written again.
        /// </summary>
        public void ConfirmNewValueWrite()
        {
            bNewValueChanged = false;
        }

        // Properties
        public string Name
        {
            get { return strName; }
            set { strName = value; }
        }
		public string FriendlyName
		{
            get { return strFriendlyName; }
            set { strFriendlyName = value; }
		}
		
        public string StatusName_true
        {
			get  { return sStatTrue; }
			set { sStatTrue = value; }
        }
        
        public string StatusName_false
        {
            get { return sStatFalse; }
            set { sStatFalse = value; }
        }

        /// <summary>
        /// This is the value read from the device. It is separate from NewValue, which holds the
        /// value waiting to be written.
        /// </summary>
        public bool Value
        {
            get { return bValue; }
            set { bValue = value; }
        }

        public bool NewValue
        {
            get { return bNewValue; }
            set { bNewValueChanged = true; bNewValue = value; }
        }

        /// <summary>
        /// This reports a pending write from NewValue, not a change in the value read from the
        /// device.
        /// </summary>
        public bool ValueChanged
        {
            get { return bNewValueChanged; }
        }

        public uint Address
        {
            get { return shAddress; }
            set { shAddress = value; }
        }
       
		public bool NoError
        {
            get { return blNoError; }
            set { blNoError = value; }
        }

        public XmlNode Node
        {
            get { return oNode; }
            set { oNode = value; }
        }

		public ValueType Id
        {
            get { return _id; }
            set { _id = value; }
        }

		#region IDisposable Member
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Destruct managed objects
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // prevent finalization
        }
		#endregion

    }

    // class for the counters used in the CollectedValuesForm
    public class CCounterItem : IDisposable
    {
        // Fields
        private string strName;			// Signal name
        private string strFriendlyName;	// Friendly name
        private view_repr vrRepr;		// Representation
        private long lngValue;			// Values
        private bool blNoError;			// Response
    
        //construct only used fields
        private uint intAddress;		// MODBUS address 
        private XmlNode oNode;			// XML node
        private int intWidth;

		private ValueType _id;
		public ValueType Id {
            get { return _id; }
            set { _id = value; }
		}


        // constructors
        public CCounterItem()
        {
            // standard
            // init the fields
            // init the value's with default values
			strName = "??";             // Default value should be overide
            strFriendlyName = "";
            // Counters start in decimal form. Address and Width are not set here, so they stay 0
            // until configured.
            vrRepr = view_repr.DEC_repr;           // Default value should be overide
            lngValue = 0;               // Default value should be overide
			oNode = null;
        }

        // functions
        private void InitializeFields()
        {
        }

        // Called from Dispose Function
        private void ReleaseResources()
        {
            // Release resources used
            strName = null;
        }

        // Properties
        public string Name
        {
            get { return strName; }
            set { strName = value; }
        }
		
		public string FriendlyName
		{
            get { return strFriendlyName; }
            set { strFriendlyName = value; }
		}
		
        public view_repr Repr
        {
            get { return vrRepr; }
            set { vrRepr = value; }
        }

        /// <summary>
        /// This holds a 64-bit count, so values from 32-bit registers fit without overflow.
        /// </summary>
        public long Value
        {
            get { return lngValue; }
            set { lngValue = value; }
        }

        public uint Address
        {
            get { return intAddress; }
            set { intAddress = value; }
        }

        public bool NoError
        {
            get { return blNoError; }
            set { blNoError = value; }
        }

        public XmlNode Node
        {
            get { return oNode; }
            set { oNode = value; }
        }

        public int Width
        {
            get { return intWidth; }
            set { intWidth = value; }
        }

        #region IDisposable Member
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Destruct managed objects
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
		#endregion
    }

    // class for the analog items used in the CollectedValuesForm
    public class CAIItem : IDisposable
    {
        // Fields
        private string strName;			// Signal name
        private string strFriendlyName;	// Friendly name
        private view_repr vrRepr;		// Representation
        /// <summary>
        /// The value is a long, while the limits below are int. Comparisons between them widen the
        /// limits to long.
        /// </summary>
        private long intValue;			// Values
        private uint intAddress;		// MODBUS address
        /// <summary>
        /// All limits and the deadzone start at 0, so they are all equal until the configuration
        /// sets them.
        /// </summary>
        private int intLoLo;            // Limits
        private int intLo;              // Limits
        private int intHi;              // Limits
        private int intHiHi;            // Limits
        private int intDb;              // Deadzone
        private bool blNoError;			// Response

		private ValueType _id;
		public ValueType Id
        {
            get { return _id; }
            set { _id = value; }
        }

        // construct only used fields
        private XmlNode oNode;			// XML item
        /// <summary>
        /// Defaults to unsigned. It decides whether raw register data is read as a signed number or
        /// an unsigned one.
        /// </summary>
        private bool _signed;			// Signed? (default = false)

		//constructor
        public CAIItem()
        {
            // standard
            // init the fields
            // init the value's with default values
			strName = "Unknown";			// Default value should be overide
            strFriendlyName = "";
            intValue = 0;					// Default value should be overide
            intLoLo = 0;                    // Default value should be overide
            intLo = 0;                      // Default value should be overide
            intHi = 0;                      // Default value should be overide
            intHiHi = 0;                    // Default value should be overide
            intDb = 0;                      // Default value should be overide
            oNode = null;					// Default value should be overide
			_signed = false;                // Default value should be overide
        }

		// Called from Dispose Function
        private void ReleaseResources()
        {
            // Release resources used
            strName = null;
        }

        private void InitializeFields()
        {
        }

        // Properties
        public string Name
        {
            get { return strName; }
            set { strName = value; }
        }
		
		public string FriendlyName
		{
            get { return strFriendlyName; }
            set { strFriendlyName = value; }
		}
	
		public view_repr Repr
        {
            get { return vrRepr; }
            set { vrRepr = value; }
        }
		
        public long Value
        {
            get { return intValue; }
            set { intValue = value; }
        }
		
        public int LoLo
        {
            get { return intLoLo; }
            set { intLoLo = value; }
        }

        public int Lo
        {
            get { return intLo; }
            set { intLo = value; }
        }

        public int Hi
        {
            get { return intHi; }
            set { intHi = value; }
        }

        public int HiHi
        {
            get { return intHiHi; }
            set { intHiHi = value; }
        }

        public int Db
        {
            get { return intDb; }
            set { intDb = value; }
        }

        public uint Address
        {
            get { return intAddress; }
            set { intAddress = value; }
        }
       
		public bool NoError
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
        /// This only stores the flag. The conversion that uses it lives elsewhere.
        /// </summary>
        public bool Signed
        {
            get { return _signed; }
            set { _signed = value; }
        }


        #region IDisposable Member

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Destruct managed objects
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // prevent finalization
        }

        #endregion
    }


}
