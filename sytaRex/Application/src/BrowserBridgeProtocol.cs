/*
 * Constants for the browser bridge: pipe and native host names, protocol version, and message byte
 * caps (1 MiB, 64 MiB).
 */
namespace sytaRex.Application;

public static class BrowserBridgeProtocol
{
    public const string PipeName="sytaRex.BrowserBridge";
    public const string NativeHostName="com.icc.nativehost";
    public const int Version=1;
    public const int MaximumMessageBytes=1024*1024;
    public const int MaximumBrowserToNativeHostMessageBytes=64*1024*1024;
}
