using System.Buffers.Text;
using System.Diagnostics.CodeAnalysis;

namespace JalviVan.Application.Models.License;

/// <summary>
/// The "v1.&lt;payload&gt;.&lt;signature&gt;" token framing: both parts base64url without padding.
/// </summary>
public static class LicenseTokenCodec
{
    private const string Version = "v1";

    public static string Encode(byte[] payloadBytes, byte[] signature) =>
        $"{Version}.{Base64Url.EncodeToString(payloadBytes)}.{Base64Url.EncodeToString(signature)}";

    /// <summary>False for null, empty, another version prefix, a wrong part count or a part that is not base64url.</summary>
    public static bool TryParse(
        string? token, [NotNullWhen(true)] out byte[]? payloadBytes, [NotNullWhen(true)] out byte[]? signature)
    {
        payloadBytes = signature = null;
        var parts = token?.Split('.');
        if (parts is not { Length: 3 } || parts[0] != Version || parts[1].Length == 0 || parts[2].Length == 0)
            return false;
        try
        {
            payloadBytes = Base64Url.DecodeFromChars(parts[1]);
            signature = Base64Url.DecodeFromChars(parts[2]);
            return true;
        }
        catch (FormatException)
        {
            payloadBytes = signature = null;
            return false;
        }
    }
}
