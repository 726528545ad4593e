using Obvino.BlindApi.Models.Services;

namespace Zenvafen.Tunnel.Shared
{
	/// <summary>
	/// The tunnel's directions and protocol versions, shared by the relay and its clients. Versions
	/// are compatible when their major numbers are equal.
	/// </summary>
	public static class ZenvafenTunnelProtocol
	{
		public const string DirectionCA2MA = Directions.CA2MA;
		public const string DirectionMA2CA = Directions.MA2CA;
		public const string ServerProtocolVersion = "1.0.0";

		/// <summary>
		/// Returns null when the received version is compatible, otherwise the error to show.
		/// </summary>
		public static string ValidateVersion(string protocolName, string receivedVersion, string expectedVersion, bool isRequired)
		{
			if (string.IsNullOrWhiteSpace(receivedVersion)) {
				return isRequired ? $"{protocolName} version is missing (expecting '{expectedVersion}')" : null;
			}
			if (GetMajor(receivedVersion) == null || GetMajor(receivedVersion) != GetMajor(expectedVersion)) {
				return $"{protocolName} version '{receivedVersion}' is not compatible with '{expectedVersion}'";
			}
			return null;
		}

		public static string ValidateServerProtocolVersion(string receivedVersion)
		{
			return ValidateVersion("ZENVAFEN Server Protocol", receivedVersion, ServerProtocolVersion, true);
		}

		static string GetMajor(string version)
		{
			var major = version.Trim().Split('.')[0];
			return int.TryParse(major, out _) ? major : null;
		}
	}
}
