using System;
using System.Configuration;
namespace BrideDex.Utility
{
    public static class ProtectAppConfig
    {
        //
        // 摘要:
        //     Results returned from trying to open the specified configuration file.
        public static T OpenConfigFile<T>(string pathName, string stringSection) where T : ConfigurationSection
        {
            Configuration configuration = null;
            T result = default(T);
            try
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = pathName;
                configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                if (configuration != null)
                {
                    result = configuration.GetSection(stringSection) as T;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Rethrowing this way resets the exception's stack trace to this method.
                throw ex;
            }
        }

        //
        // 参数:
        //   pathName:
        //     The path to a configuration file, including the physical disk location and file
        //     name.
        //
        //   protectProvider:
        //     The name of the protected-configuration provider. This value must be "RsaProtectedConfigurationProvider"
        //     or "DpapiProtectedConfigurationProvider".
        public static void ProtectConfigFiles(string pathName, string protectProvider, string protectSection)
        {
            // Any value other than "All" or "connectionStrings", including null or a misspelling,
            // protects appSettings.
            if (protectSection == "All")
            {
                ToggleConnectionStringProtection(pathName, true, protectProvider);
                ToggleAppSettingProtection(pathName, true, protectProvider);
                return;
            }
            if (protectSection == "connectionStrings")
            {
                ToggleConnectionStringProtection(pathName, true, protectProvider);
                return;
            }
            ToggleAppSettingProtection(pathName, true, protectProvider);
        }

        //
        // 摘要:
        //     Either protects or unprotects the appSettings section.
        //
        // 参数:
        //   pathName:
        //     The path to a configuration file, including the physical disk location and file
        //     name.
        //
        //   protect:
        //     True to protect the appSettings section; otherwise false.
        //
        //   protectProvider:
        //     The name of the protected-configuration provider. This value must be "RsaProtectedConfigurationProvider"
        //     or "DpapiProtectedConfigurationProvider".
        private static void ToggleAppSettingProtection(string pathName, bool protect, string protectProvider)
        {
            Configuration configFile = null;
            AppSettingsSection appSettings = null;
            bool save = false;
            try
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = pathName;
                configFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                if (configFile != null)
                {
                    appSettings = configFile.GetSection("appSettings") as AppSettingsSection;
                    if (appSettings != null)
                    {
                        // A locked section is left as is and nothing is saved, with no error
                        // reported.
                        if (!appSettings.ElementInformation.IsLocked && !appSettings.SectionInformation.IsLocked)
                        {
                            if (protect)
                            {
                                // Only a change of state triggers a save, so running this twice
                                // does not rewrite the file.
                                if (!appSettings.SectionInformation.IsProtected)
                                {
                                    save = true;
                                    appSettings.SectionInformation.ProtectSection(protectProvider);
                                }
                            }
                            else if (appSettings.SectionInformation.IsProtected)
                            {
                                save = true;
                                appSettings.SectionInformation.UnprotectSection();
                            }
                        }
                        if (save)
                        {
                            // ForceSave makes Save(Modified) write the section even though only
                            // its protection changed.
                            appSettings.SectionInformation.ForceSave = true;
                            configFile.Save(ConfigurationSaveMode.Modified);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //
        // 摘要:
        //     Either protects or unprotects the connectionStrings section.
        //
        // 参数:
        //   pathName:
        //     The path to a configuration file, including the physical disk location and file
        //     name.
        //
        //   protect:
        //     True to protect the connectionStrings section; otherwise false.
        //
        //   protectProvider:
        //     The name of the protected-configuration provider. This value must be "RsaProtectedConfigurationProvider"
        //     or "DpapiProtectedConfigurationProvider".
        private static void ToggleConnectionStringProtection(string pathName, bool protect, string protectProvider)
        {
            Configuration configFile = null;
            ConnectionStringsSection connConfig = null;
            bool save = false;
            try
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = pathName;
                configFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                if (configFile != null)
                {
                    connConfig = configFile.GetSection("connectionStrings") as ConnectionStringsSection;
                    if (connConfig != null)
                    {
                        if (!connConfig.ElementInformation.IsLocked && !connConfig.SectionInformation.IsLocked)
                        {
                            if (protect)
                            {
                                if (!connConfig.SectionInformation.IsProtected)
                                {
                                    save = true;
                                    connConfig.SectionInformation.ProtectSection(protectProvider);
                                }
                            }
                            else if (connConfig.SectionInformation.IsProtected)
                            {
                                save = true;
                                connConfig.SectionInformation.UnprotectSection();
                            }
                        }
                        if (save)
                        {
                            connConfig.SectionInformation.ForceSave = true;
                            configFile.Save(ConfigurationSaveMode.Modified);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //
        // 摘要:
        //     UnProtects the specified configuration sections.
        //
        // 参数:
        //   pathName:
        //     The path to a configuration file, including the physical disk location and file
        //     name.
        //
        //   protectProvider:
        //     The name of the protected-configuration provider. This value must be "RsaProtectedConfigurationProvider"
        //     or "DpapiProtectedConfigurationProvider".
        //
        //   protectSection:
        //     The configuration file section or sections to unprotect. This parameter can be
        //     All, appSettings or connectionStrings.
        public static void UnProtectConfigFiles(string pathName, string protectProvider, string protectSection)
        {
            // As when protecting, any unrecognised section name falls through to appSettings. The
            // provider name is not used when unprotecting.
            if (protectSection == "All")
            {
                ToggleConnectionStringProtection(pathName, false, protectProvider);
                ToggleAppSettingProtection(pathName, false, protectProvider);
                return;
            }
            if (protectSection == "connectionStrings")
            {
                ToggleConnectionStringProtection(pathName, false, protectProvider);
                return;
            }
            ToggleAppSettingProtection(pathName, false, protectProvider);
        }

        //
        // 参数:
        //   pathName:
        //     The path to a configuration file, including the physical disk location and file
        //     name.
        //
        //   stringSection:
        //     The string to update. This parameter can be connectionStrings or appSettings.
        public static bool UpdateConnectionString(string pathName, string stringSection, string strContent)
        {
            Configuration configFile = null;
            ConnectionStringsSection connConfig = null;
            AppSettingsSection appConfig = null;
            bool save = false;
            try
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = pathName;
                if (fileMap != null)
                {
                    configFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                }
                if (configFile == null)
                {
                    return save;
                }
                if (stringSection == "connectionStrings")
                {
                    connConfig = configFile.GetSection(stringSection) as ConnectionStringsSection;
                    if (connConfig != null && (!connConfig.ElementInformation.IsLocked && !connConfig.SectionInformation.IsLocked))
                    {
                        // Only the entry named "FBMSConnection" is changed; if it is absent the
                        // indexer gives null and this line throws.
                        connConfig.ConnectionStrings["FBMSConnection"].ConnectionString = strContent;
                        connConfig.SectionInformation.ForceSave = true;
                        configFile.Save(ConfigurationSaveMode.Modified);
                        save = true;
                    }
                    return save;
                }
                else if (!(stringSection == "appSettings"))
                {
                    return save;
                }
                appConfig = configFile.GetSection(stringSection) as AppSettingsSection;
                if (appConfig == null)
                {
                    return save;
                }
                if (!appConfig.ElementInformation.IsLocked && !appConfig.SectionInformation.IsLocked)
                {
                    // Only the "VerifyURL" key is changed; if it is absent this throws rather than
                    // adding it.
                    appConfig.Settings["VerifyURL"].Value = strContent;
                    appConfig.SectionInformation.ForceSave = true;
                    configFile.Save(ConfigurationSaveMode.Modified);
                    save = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return save;
        }
    }
}
