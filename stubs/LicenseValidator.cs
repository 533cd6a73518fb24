// Stand-in for the SMTP engine's licence server check. No licence server or key is part of
// this project, so every key is refused and the engine's licence check stays in force.
namespace Melvoro.EasyMail.Internal
{
	internal static class LicenseValidator
	{
		public static bool CheckLicense(int productId, string licenseKey)
		{
			return false;
		}
	}
}
