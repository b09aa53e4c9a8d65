/*
 * Reads and changes the volume and mute state of the default multimedia playback device through
 * the Core Audio COM interfaces. Each public call gets a new volume interface from
 * GetMasterVolumeObject, uses it once and releases it in its finally block. Volume is given in
 * percent and converted to and from the 0–1 scalar the interface uses.
 */
using System;
using System.Runtime.InteropServices;

namespace MiteRex.CommLibs
{
    /// <summary>
    /// Class for querying and adjusting the system master-volume level
    /// </summary>
    public static class SystemVolumeHelper
    {
        /// <summary>
        /// Gets the master-volume level of the selected endpoint
        /// </summary>
        /// <returns>Master-volume level as a scalar between 0.0 and 100.0, or -1 on error</returns>
        public static float GetMasterVolume()
        {
            IAudioEndpointVolume masterVol = null;
            try
            {
                // Get the master-volume object
                masterVol = GetMasterVolumeObject();
                if (masterVol == null)
                    return (-1);

                float level;
                // The scalar runs from 0.0 to 1.0, so, for example, 0.35 comes back as 35.
                masterVol.GetMasterVolumeLevelScalar(out level);

                return level * 100.0F;  // Convert volume from decimal to percent
            }
            finally
            {
                // Release the master-volume object (to be safe)
                if (masterVol != null)
                    Marshal.ReleaseComObject(masterVol);
            }
        }

        /// <summary>
        /// Sets the master-volume level of the selected endpoint
        /// </summary>
        /// <param name="newLevel">Volume, between 0.0 and 100.0</param>
        public static void SetMasterVolume(float newLevel)
        {
            IAudioEndpointVolume masterVol = null;
            try
            {
                // Get the master-volume object
                masterVol = GetMasterVolumeObject();
                if (masterVol == null)
                    return;

                // The percent is divided by 100 first, so 50 becomes 0.5. Guid.Empty sends no
                // event context with the change.
                masterVol.SetMasterVolumeLevelScalar(newLevel / 100F, Guid.Empty);
            }
            finally
            {
                // Release the master-volume object (to be safe)
                if (masterVol != null)
                    Marshal.ReleaseComObject(masterVol);
            }
        }

        /// <summary>
        /// Sets the mute-level of the master-volume
        /// </summary>
        /// <param name="isMuted">true to mute, false to unmute</param>
        public static void SetMasterVolumeMute(bool isMuted)
        {
            IAudioEndpointVolume masterVol = null;
            try
            {
                // Get the master-volume object
                masterVol = GetMasterVolumeObject();
                if (masterVol == null)
                    return;

                // Uses the same interface and release order as the volume setter.
                masterVol.SetMute(isMuted, Guid.Empty);
            }
            finally
            {
                // Release the master-volume object (to be safe)
                if (masterVol != null)
                    Marshal.ReleaseComObject(masterVol);
            }
        }

        /// <summary>
        /// Gets the master-volume object for the default (active) playback device
        /// </summary>
        /// <returns>Master-volume object for the selected endpoint</returns>
        private static IAudioEndpointVolume GetMasterVolumeObject()
        {
            IMMDeviceEnumerator deviceEnumerator = null;
            IMMDevice speakers = null;

            try
            {
                // Create an endpoint enumerator (because we don't know which one is active)
                deviceEnumerator = (IMMDeviceEnumerator)(new MMDeviceEnumerator());
                // eRender with eMultimedia selects the default playback device for media, not the
                // communications device.
                deviceEnumerator.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia, out speakers);

                // Get the master-volume object for this endpoint device
                Guid masterVolumeIdentifier = typeof(IAudioEndpointVolume).GUID;
                object masterVolume;
                // The device's Activate call is asked for the IAudioEndpointVolume interface by
                // its GUID.
                speakers.Activate(ref masterVolumeIdentifier, 0, IntPtr.Zero, out masterVolume);

                // The caller owns the returned object and must release it. Only the enumerator and
                // the device are released here.
                return ((IAudioEndpointVolume)masterVolume);
            }
            finally
            {
                // Release COM objects to avoid memory leaks
                if (speakers != null)
                    Marshal.ReleaseComObject(speakers);
                // The device is released before the enumerator that created it. The volume
                // interface already obtained stays valid for the caller.
                if (deviceEnumerator != null)
                    Marshal.ReleaseComObject(deviceEnumerator);
            }
        }
    }
}
