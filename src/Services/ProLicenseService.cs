// This program holds no licence activation, so Pro stays locked. No key, setting, file or
// environment variable unlocks it.
namespace Win11Debloater.Services
{
    public static class ProLicenseService
    {
        public static bool IsProUnlocked => false;
    }
}
