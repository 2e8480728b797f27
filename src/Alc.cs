/*
 * Sets up audio output through the native OpenAL library by opening the default device, creating a
 * context on it and making that context current, throwing an exception with a readable message if
 * either the device or the activation fails. Native error codes are mapped to short descriptions.
 */
using System;
using System.Runtime.InteropServices;

internal class Alc
{
	public const byte True = 1;
	public const byte TRUE = 1;
	public const byte ALC_TRUE = 1;

	public const byte False = 0;
	public const byte FALSE = 0;
	public const byte ALC_FALSE = 0;

	public const int NoError = 0;
	public const int NO_ERROR = 0;
	public const int ALC_NO_ERROR = 0;

	public const int InvalidDevice = 0xA001;
	public const int INVALID_DEVICE = 0xA001;
	public const int ALC_INVALID_DEVICE = 0xA001;

	[DllImport("openal32.dll")]
	private static extern IntPtr alcOpenDevice(string devicename);
	[DllImport("openal32.dll")]
	private static extern IntPtr alcCreateContext(IntPtr device, object[] attrs);
	[DllImport("openal32.dll")]
	private static extern byte alcMakeContextCurrent(IntPtr context);
	[DllImport("openal32.dll")]
	private static extern int alcGetError(IntPtr device);

	public static IntPtr OpenDevice(string devicename) {
		return alcOpenDevice(devicename);
	}

	public static IntPtr CreateContext(IntPtr device) {
		return alcCreateContext(device, null);
	}

	public static bool MakeContextCurrent(IntPtr context) {
		// The native call returns a byte, and only the value 1 counts as success, so any other
		// value makes this return false.
		return alcMakeContextCurrent(context) == True;
	}

	public static int GetError() {
		// The error is read with a zero device handle rather than with the opened device.
		return alcGetError(IntPtr.Zero);
	}

	public static string GetErrorDescription(int error) {
		switch(error) {
			case NoError:
				return "No error.";
			case InvalidDevice:
				return "Invalid device.";
			default:
				// Any code other than 0 and 0xA001 ends up here.
				return "Unknown error.";
		}
	}

	public static void Initialise() {
		// A null name asks OpenAL for its default device.
		IntPtr device = OpenDevice(null);
		if(device == IntPtr.Zero) {
			throw new Exception(GetErrorDescription(GetError()));
		}
		IntPtr context = CreateContext(device);
		bool success = MakeContextCurrent(context);
		if(!success) {
			throw new Exception(GetErrorDescription(GetError()));
		}
	}
}
