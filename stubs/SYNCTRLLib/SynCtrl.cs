// Stand-in for the touchpad driver's COM classes, which exist only where the driver is installed.
// They talk to SimulatedTouchpads instead of a device; only the members the library calls are here.
namespace SYNCTRLLib
{
	using System;

	/// <summary>
	/// The driver's entry point: finds the plugged devices.
	/// </summary>
	public class SynAPICtrl
	{
		public void Initialize()
		{
		}

		public void Activate()
		{
		}

		public void Deactivate()
		{
		}

		/// <summary>
		/// Returns the handle of the next plugged touchpad after <paramref name="lastHandle"/>
		/// (-1 starts the search), or -1 after the last one.
		/// </summary>
		public int FindDevice(SynConnectionType connectionType, SynDeviceType deviceType, int lastHandle)
		{
			return SimulatedTouchpads.FindNext(lastHandle);
		}
	}

	/// <summary>
	/// One device, picked by handle; raises OnPacket for each packet while activated.
	/// </summary>
	public class SynDeviceCtrl
	{
		public event _ISynDeviceCtrlEvents_OnPacketEventHandler OnPacket;

		internal int Handle { get; private set; }

		public void Select(int handle)
		{
			Handle = handle;
		}

		public void Activate()
		{
			SimulatedTouchpads.Attach(this);
		}

		public void Deactivate()
		{
			SimulatedTouchpads.Detach(this);
		}

		/// <summary>
		/// Copies the device's latest packet into <paramref name="packet"/>; throws once the
		/// touchpad is unplugged.
		/// </summary>
		public void LoadPacket(SynPacketCtrl packet)
		{
			packet.CopyFrom(SimulatedTouchpads.LatestPacket(Handle));
		}

		internal void RaisePacket()
		{
			var handler = OnPacket;
			if (handler != null)
			{
				handler();
			}
		}
	}

	/// <summary>
	/// The values of one packet.
	/// </summary>
	public class SynPacketCtrl
	{
		private int _extraFingerState;

		public int FingerState { get; private set; }

		public int XDelta { get; private set; }

		public int YDelta { get; private set; }

		internal SynPacketCtrl(int fingerState, int extraFingerState, int xDelta, int yDelta)
		{
			FingerState = fingerState;
			_extraFingerState = extraFingerState;
			XDelta = xDelta;
			YDelta = yDelta;
		}

		public SynPacketCtrl()
		{
		}

		public int GetLongProperty(SynPacketProperty property)
		{
			if (property != SynPacketProperty.SP_ExtraFingerState)
			{
				throw new NotSupportedException(string.Format("The stand-in driver has no {0}", property));
			}

			return _extraFingerState;
		}

		internal void CopyFrom(SynPacketCtrl other)
		{
			FingerState = other.FingerState;
			_extraFingerState = other._extraFingerState;
			XDelta = other.XDelta;
			YDelta = other.YDelta;
		}
	}
}
