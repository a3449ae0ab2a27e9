using Microsoft.Win32;

namespace Global
{
    /// <summary>
    /// Логин и ключ пользователя, которые продукт хранит в реестре: HKCU\Software\{name}, значения Login и Key.
    /// </summary>
    public static class UserAuthInfo
    {
        public static bool GetAuthInfoFromRegistry(string name, out string login, out string key)
        {
            using (var registryKey = Registry.CurrentUser.OpenSubKey(@"Software\" + name))
            {
                login = registryKey?.GetValue("Login") as string;
                key = registryKey?.GetValue("Key") as string;
            }
            return !string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(key);
        }
    }
}
