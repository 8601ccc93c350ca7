using SYNCTRLLib;

namespace Tobii.Common.Input.Touchpad
{
    internal partial class SynapticsTouchpad
    {
        /// <summary>
        /// Runs on the dispatcher thread: opens the device by handle and starts its packets.
        /// </summary>
        private void Init()
        {
            _deviceCtrl = new SynDeviceCtrl();
            _packetCtrl = new SynPacketCtrl();
            _deviceCtrl.Select(_handle);
            _deviceCtrl.OnPacket += OnPacket;
            _deviceCtrl.Activate();
        }

        /// <summary>
        /// Runs on the dispatcher thread: stops the packets and clears the device, so a later
        /// Deactivate queues nothing.
        /// </summary>
        private void DeInit()
        {
            _deviceCtrl.OnPacket -= OnPacket;
            _deviceCtrl.Deactivate();
            _deviceCtrl = null;
        }
    }
}
