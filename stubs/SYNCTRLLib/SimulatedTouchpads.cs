// Stand-in for touchpad hardware, which does not exist here: touchpads are plugged, unplugged and
// sent packets by calling this class, and the stand-in driver classes beside it read from it.
namespace SYNCTRLLib
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// The simulated touchpads, by handle. Packets are raised on the caller's thread.
	/// </summary>
	public static class SimulatedTouchpads
	{
		private static readonly object _sync = new object();
		private static readonly SortedDictionary<int, SynPacketCtrl> _latestPackets = new SortedDictionary<int, SynPacketCtrl>();
		private static readonly List<SynDeviceCtrl> _activeDevices = new List<SynDeviceCtrl>();

		public static void Plug(int handle)
		{
			lock (_sync)
			{
				_latestPackets[handle] = new SynPacketCtrl();
			}
		}

		/// <summary>
		/// Each active device control on the handle gets one last OnPacket, whose LoadPacket throws.
		/// </summary>
		public static void Unplug(int handle)
		{
			List<SynDeviceCtrl> devices;
			lock (_sync)
			{
				_latestPackets.Remove(handle);
				devices = _activeDevices.Where(device => device.Handle == handle).ToList();
				_activeDevices.RemoveAll(devices.Contains);
			}

			foreach (var device in devices)
			{
				device.RaisePacket();
			}
		}

		/// <summary>
		/// Raises OnPacket on every active device control on the handle; a handle with no touchpad
		/// plugged takes nothing.
		/// </summary>
		public static void SendPacket(int handle, int fingerState, int extraFingerState, int xDelta, int yDelta)
		{
			List<SynDeviceCtrl> devices;
			lock (_sync)
			{
				if (!_latestPackets.ContainsKey(handle))
				{
					return;
				}

				_latestPackets[handle] = new SynPacketCtrl(fingerState, extraFingerState, xDelta, yDelta);
				devices = _activeDevices.Where(device => device.Handle == handle).ToList();
			}

			foreach (var device in devices)
			{
				device.RaisePacket();
			}
		}

		internal static int FindNext(int lastHandle)
		{
			lock (_sync)
			{
				return _latestPackets.Keys.Where(handle => handle > lastHandle).DefaultIfEmpty(-1).First();
			}
		}

		internal static SynPacketCtrl LatestPacket(int handle)
		{
			lock (_sync)
			{
				SynPacketCtrl packet;
				if (!_latestPackets.TryGetValue(handle, out packet))
				{
					throw new InvalidOperationException(string.Format("Touchpad {0} is not plugged in", handle));
				}

				return packet;
			}
		}

		internal static void Attach(SynDeviceCtrl device)
		{
			lock (_sync)
			{
				_activeDevices.Add(device);
			}
		}

		internal static void Detach(SynDeviceCtrl device)
		{
			lock (_sync)
			{
				_activeDevices.Remove(device);
			}
		}
	}
}
