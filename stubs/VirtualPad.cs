// Stand-in for an Xbox pad, a device these machines lack: an SDL virtual game controller, opened in the
// SDL library that MonoGame has loaded, so that MonoGame's own GamePad.GetState and GamePad.SetVibration
// run against it. MonoGame takes it as PlayerIndex.One once its loop has run a frame. Attach it once the
// Game exists (SDL is up then), once per process.
using System;
using System.Runtime.InteropServices;

namespace XGame.Stubs
{
    public class VirtualPad
    {
        private const string Sdl = "libSDL2-2.0.so.0";

        // SDL_GameControllerButton and SDL_GameControllerAxis order.
        public enum Button { A, B, X, Y, Back, Guide, Start, LeftStick, RightStick, LeftShoulder, RightShoulder, DPadUp, DPadDown, DPadLeft, DPadRight }
        public enum Axis { LeftX, LeftY, RightX, RightY, TriggerLeft, TriggerRight }

        [StructLayout(LayoutKind.Sequential)]
        private struct SDL_VirtualJoystickDesc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
            public uint button_mask, axis_mask;
            public IntPtr name, userdata, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int RumbleCallback(IntPtr userdata, ushort low, ushort high);

        [DllImport(Sdl)]
        private static extern int SDL_JoystickAttachVirtualEx(ref SDL_VirtualJoystickDesc desc);
        [DllImport(Sdl)]
        private static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(Sdl)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)]
        private static extern IntPtr SDL_GetError();

        private readonly RumbleCallback rumble;
        private readonly IntPtr joystick;

        // The last rumble SDL sent the pad: low and high frequency motors, 0 to 65535.
        public ushort LowRumble, HighRumble;

        public VirtualPad()
        {
            rumble = (userdata, low, high) => { LowRumble = low; HighRumble = high; return 0; };
            var desc = new SDL_VirtualJoystickDesc
            {
                version = 1,
                type = 1, // SDL_JOYSTICK_TYPE_GAMECONTROLLER
                naxes = 6,
                nbuttons = 15,
                name = Marshal.StringToHGlobalAnsi("XGame virtual pad"),
                Rumble = Marshal.GetFunctionPointerForDelegate(rumble),
            };
            int index = SDL_JoystickAttachVirtualEx(ref desc);
            if (index < 0 || (joystick = SDL_JoystickOpen(index)) == IntPtr.Zero)
                throw new InvalidOperationException(Marshal.PtrToStringAnsi(SDL_GetError()));
        }

        public void SetButton(Button button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, (int)button, (byte)(down ? 1 : 0));
        }

        // Sticks: -32768 to 32767 (up is negative); triggers: -32768 (released) to 32767 (full).
        public void SetAxis(Axis axis, short value)
        {
            SDL_JoystickSetVirtualAxis(joystick, (int)axis, value);
        }
    }
}
