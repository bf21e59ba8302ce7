/*
 * Frames JSON text on a stream as a 4-byte little-endian length followed by the UTF-8 bytes, and
 * reads such frames back. Writer and reader apply the same size bound, so a frame that is empty or
 * too large is rejected on either side.
 */
using System.Buffers.Binary;
using System.Text;

namespace sytaRex.Application;

public static class FramedJsonStream
{
    public static async Task WriteAsync(
        Stream stream,
        string json,
        CancellationToken cancellationToken = default,
        int maximumMessageBytes = BrowserBridgeProtocol.MaximumMessageBytes)
    {
        var payload = Encoding.UTF8.GetBytes(json);
        // Empty payloads are refused so a zero-length frame is never written; the reader also
        // treats length 0 as invalid.
        if (payload.Length == 0 || payload.Length > maximumMessageBytes)
        {
            throw new InvalidDataException("Tamanho de mensagem inválido.");
        }

        var header = new byte[4];
        // For example, "{}" encodes to 2 bytes, which gives the header 02 00 00 00.
        BinaryPrimitives.WriteInt32LittleEndian(header, payload.Length);
        await stream.WriteAsync(header, cancellationToken);
        await stream.WriteAsync(payload, cancellationToken);
        // Flushing sends the frame to the peer without waiting for later writes.
        await stream.FlushAsync(cancellationToken);
    }

    public static async Task<string?> ReadAsync(
        Stream stream,
        CancellationToken cancellationToken = default,
        int maximumMessageBytes = BrowserBridgeProtocol.MaximumMessageBytes)
    {
        var header = new byte[4];
        // Only one byte is read first. Zero bytes here means the stream ended cleanly between
        // frames, so the method returns null instead of throwing.
        var read = await stream.ReadAsync(header.AsMemory(0, 1), cancellationToken);
        if (read == 0)
        {
            return null;
        }

        // ReadExactlyAsync throws if the stream ends before the other three header bytes arrive.
        await stream.ReadExactlyAsync(header.AsMemory(1), cancellationToken);
        var length = BinaryPrimitives.ReadInt32LittleEndian(header);
        // A header with its top bit set decodes as negative (FF FF FF FF gives -1) and is
        // rejected, just like zero.
        if (length <= 0 || length > maximumMessageBytes)
        {
            throw new InvalidDataException("Tamanho de mensagem inválido.");
        }

        // The buffer is allocated only after the bound check, so its size never exceeds
        // maximumMessageBytes.
        var payload = new byte[length];
        await stream.ReadExactlyAsync(payload, cancellationToken);
        return Encoding.UTF8.GetString(payload);
    }
}
