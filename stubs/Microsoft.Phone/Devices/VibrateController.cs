// Stand-in for the Windows Phone platform (Microsoft.Devices): a desktop has no vibration motor,
// so a vibration is given as the system's short sound.
using System;
using System.Media;

namespace Microsoft.Devices
{
    public sealed partial class VibrateController
    {
        public static VibrateController Default { get; } = new VibrateController();

        public void Start(TimeSpan duration) => SystemSounds.Beep.Play();
    }
}
