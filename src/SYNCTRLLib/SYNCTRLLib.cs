namespace SYNCTRLLib
{
	// Ignore Spelling: Sync
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Constants used with the SynAPICtrl class and the SynDeviceCtrl class
	/// to indicate connection type. Use the value SE_ConnectionAny to search
	/// all connection types.
	/// </summary>
	[TypeIdentifier("82D70786-7968-46EA-836D-203AEBCA4481", "SYNCTRLLib.SynConnectionType")]
	public enum SynConnectionType
	{
		/// <summary>
		/// Search all connection types.
		/// </summary>
		SE_ConnectionAny = 0,
		
		/// <summary>
		/// Serial connection.
		/// </summary>
		SE_ConnectionCOM = 1,
		
		/// <summary>
		/// PS/2 connection.
		/// </summary>
		SE_ConnectionPS2 = 2,
		
		/// <summary>
		/// Universal Serial Bus connection.
		/// </summary>
		SE_ConnectionUSB = 3,
		
		/// <summary>
		/// System Management Bus connection.
		/// </summary>
		SE_ConnectionSMB = 4,
		
		/// <summary>
		/// Inter-Integrated Circuit connection.
		/// </summary>
		SE_ConnectionI2C = 5,
		
		/// <summary>
		/// An unknown connection type.
		/// </summary>
		SE_ConnectionUnknown = 0,
	}
	
	/// <summary>
	/// Constants used with the SynAPICtrl class and the SynDeviceCtrl class
	/// to indicate device type. Use the value SE_DeviceAny to search for any
	/// device type.
	/// </summary>
	[TypeIdentifier("82D70786-7968-46EA-836D-203AEBCA4481", "SYNCTRLLib.SynDeviceType")]
	public enum SynDeviceType
	{
		/// <summary>
		/// Search all device types.
		/// </summary>
		SE_DeviceAny = 0,
		
		/// <summary>
		/// An unknown device type.
		/// </summary>
		SE_DeviceUnknown = 0,
		
		/// <summary>
		/// A mouse device. (Note that this type cannot be used on its own; it must be OR-ed
		/// with a <see cref="T:SYNCTRLLib.SynDeviceType" />.)
		/// </summary>
		SE_DeviceMouse = 1,
		
		/// <summary>
		/// A TouchPad device.
		/// </summary>
		SE_DeviceTouchPad = 2,
		
		/// <summary>
		/// Wheel Mouse device.
		/// </summary>
		SE_DeviceWheelMouse = 3,
		
		/// <summary>
		/// IBM Compatible Stick device.
		/// </summary>
		SE_DeviceIBMCompatibleStick = 4,
		
		/// <summary>
		/// Stik device.
		/// </summary>
		SE_DeviceStyk = 5,
		
		/// <summary>
		/// Five Button Wheel Mouse device.
		/// </summary>
		SE_DeviceFiveButtonWheelMouse = 6,
		
		/// <summary>
		/// cPad device.
		/// </summary>
		SE_DevicecPad = 7,
		
		/// <summary>
		/// Control Bar device.
		/// </summary>
		SE_DeviceControlBar = 8,
		
		/// <summary>
		/// RGB Control Bar device.
		/// </summary>
		SE_DeviceRGBControlBar = 9,
		
		/// <summary>
		/// Unauthenticated TouchPad device.
		/// </summary>
		SE_DeviceUnAuthenticatedTouchPad = 10,
		
		/// <summary>
		/// NGIPS2Legacy device.
		/// </summary>
		SE_DeviceNGIPS2Legacy = 11,
		
		/// <summary>
		/// Touch Display device.
		/// </summary>
		SE_DeviceTouchDisplay = 7,
		
		/// <summary>
		/// A touchscreen device.
		/// </summary>
		SE_DeviceTouchScreen = 2,
	}
	
	/// <summary>
	/// Constants used in the LoadPacket method of the SynDeviceCtrl class to determine
	/// the type of data in an incoming data packet.
	/// </summary>
	[TypeIdentifier("82D70786-7968-46EA-836D-203AEBCA4481", "SYNCTRLLib.SynPacketProperty")]
	public enum SynPacketProperty
	{
		/// <summary>
		/// Termination value for packet constants.
		/// </summary>
		SP_PacketFirst = 268436224,
		
		/// <summary>
		/// A reserved packet property.
		/// </summary>
		SP_AssociatedDeviceHandle = 268436225,
		
		/// <summary>
		/// A reserved packet property.
		/// </summary>
		SP_SequenceNumber = 268436226,
		
		/// <summary>
		/// A reserved packet property.
		/// </summary>
		SP_TimeStamp = 268436227,
		
		/// <summary>
		/// A raw unscaled pad measurement in the horizontal dimension.
		/// </summary>
		SP_XRaw = 268436228,
		
		/// <summary>
		/// A raw unscaled pad measurement in the horizontal dimension.
		/// </summary>
		SP_ZXRaw = 268436228,
		
		/// <summary>
		/// A raw unscaled pad measurement in the vertical dimension.
		/// </summary>
		SP_YRaw = 268436229,
		
		/// <summary>
		/// A raw unscaled pad measurement of pressure.
		/// </summary>
		SP_ZRaw = 268436230,
		
		/// <summary>
		/// Z-value reported by a Y-Axis Z-Tracking device.
		/// </summary>
		SP_ZYRaw = 268436231,
		
		/// <summary>
		/// The finger width. An unknown value can be passed through.
		/// </summary>
		SP_W = 268436232,
		
		/// <summary>
		/// A scaled pad measurement in the horizontal dimension.
		/// </summary>
		SP_X = 268436233,
		
		/// <summary>
		/// A scaled pad measurement in the vertical dimension.
		/// </summary>
		SP_Y = 268436234,
		
		/// <summary>
		/// A scaled pad measurement of the pressure.
		/// </summary>
		SP_Z = 268436235,
		
		/// <summary>
		/// A delta that represents the positive change in the horizontal dimension.
		/// </summary>
		SP_XDelta = 268436236,
		
		/// <summary>
		/// A delta that represents the positive change in the vertical dimension.
		/// </summary>
		SP_YDelta = 268436237,
		
		/// <summary>
		/// A delta that represents the positive change in the third dimension.
		/// </summary>
		SP_ZDelta = 268436238,
		
		/// <summary>
		/// An approximate delta value in the horizontal dimension expressed in mickeys.
		/// </summary>
		SP_XMickeys = 268436239,
		
		/// <summary>
		/// An approximate delta value in the vertical dimension expressed in mickeys.
		/// </summary>
		SP_YMickeys = 268436240,
		
		/// <summary>
		/// A reserved packet property.
		/// </summary>
		SP_AnachronisticState = 268436241,
		
		/// <summary>
		/// A bitfield providing information about finger state. See Finger State Values
		/// for a list of values.
		/// </summary>
		SP_FingerState = 268436242,
		
		/// <summary>
		/// A bitfield providing information about the extended packet state. See Extended
		/// Packet State Values for a list of values.
		/// </summary>
		SP_ExtendedState = 268436243,
		
		/// <summary>
		/// A bitfield containing button information. See Button Constants for a list
		/// of values.
		/// </summary>
		SP_ButtonState = 268436244,
		
		/// <summary>
		/// A bitfield that supplements the finger state information. See Extra Finger
		/// State Values for a list of values.
		/// </summary>
		SP_ExtraFingerState = 268436245,
		
		/// <summary>
		/// A raw unscaled measurement of a scroll wheel associated with a pad-based device.
		/// </summary>
		SP_WheelDelta = 268436246,
		
		/// <summary>
		/// Multi-finger contact index.
		/// </summary>
		SP_FingerIndex = 268436247,
		
		/// <summary>
		/// Finger group identifier.
		/// </summary>
		SP_GroupNumber = 268436248,
		
		/// <summary>
		/// Finger contact sub-type.
		/// </summary>
		SP_SubType = 268436249,
		
		/// <summary>
		/// Supplemental ExtendedState field.
		/// </summary>
		SP_ExtendedState2 = 268436250,
		
		/// <summary>
		/// Reserved for internal use.
		/// </summary>
		SP_PacketLast = 268436480,
	}
	
	/// <summary>
	/// The handler for the OnPacket event on the SynDeviceCtrl class. When a new
	/// packet is received, this event will fire.
	/// </summary>
	[TypeIdentifier("82D70786-7968-46EA-836D-203AEBCA4481", "SYNCTRLLib._ISynDeviceCtrlEvents_OnPacketEventHandler")]
	public delegate void _ISynDeviceCtrlEvents_OnPacketEventHandler();
}
