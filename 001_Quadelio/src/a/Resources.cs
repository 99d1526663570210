using System.Resources;

namespace a
{
    /// <summary>
    /// The program's fixed strings: paths, shell commands, formats and the keys of the display
    /// texts. The values live in Resources.resx beside this file; "32" and the like read as _32.
    /// </summary>
    public class Resources
    {
        private static readonly ResourceSet Values = new ResourceSet(typeof(Resources).Assembly.GetManifestResourceStream(typeof(Resources).FullName + ".resources"));

        private static string Get(string name) => Values.GetString(name);
        public static string abu() => Get(nameof(abu));
        public static string abv() => Get(nameof(abv));
        public static string abw() => Get(nameof(abw));
        public static string ahm() => Get(nameof(ahm));
        public static string ahn() => Get(nameof(ahn));
        public static string aho() => Get(nameof(aho));
        public static string ahp() => Get(nameof(ahp));
        public static string ahq() => Get(nameof(ahq));
        public static string ahr() => Get(nameof(ahr));
        public static string ahs() => Get(nameof(ahs));
        public static string ahy() => Get(nameof(ahy));
        public static string ahz() => Get(nameof(ahz));
        public static string ahw() => Get(nameof(ahw));
        public static string ahx() => Get(nameof(ahx));
        public static string aaq() => Get(nameof(aaq));
        public static string ViewUrlPrefix() => Get(nameof(ViewUrlPrefix));
        public static string aht() => Get(nameof(aht));
        public static string ahv() => Get(nameof(ahv));
        public static string ahu() => Get(nameof(ahu));
        public static string ahk() => Get(nameof(ahk));
        public static string zu() => Get(nameof(zu));
        public static string ahl() => Get(nameof(ahl));
        public static string yt() => Get(nameof(yt));
        public static string agu() => Get(nameof(agu));
        public static string agw() => Get(nameof(agw));
        public static string agx() => Get(nameof(agx));
        public static string agv() => Get(nameof(agv));
        public static string GithubUrl() => Get(nameof(GithubUrl));
        public static string ApkFileFilter() => Get(nameof(ApkFileFilter));
        public static string ErrApkFileRequired() => Get(nameof(ErrApkFileRequired));
        public static string DoingInstallWithCheck() => Get(nameof(DoingInstallWithCheck));
        public static string MsgSuccessInstalled() => Get(nameof(MsgSuccessInstalled));
        public static string MsgFailed() => Get(nameof(MsgFailed));
        public static string FailWithBracket() => Get(nameof(FailWithBracket));
        public static string ColonWithSpace() => Get(nameof(ColonWithSpace));
        public static string ErrorTitleKey() => Get(nameof(ErrorTitleKey));
        public static string WshShellClsid() => Get(nameof(WshShellClsid));
        public static string DirectorySeparator() => Get(nameof(DirectorySeparator));
        public static string ShortcutExtension() => Get(nameof(ShortcutExtension));
        public static string DataDirectory() => Get(nameof(DataDirectory));
        public static string HostName() => Get(nameof(HostName));
        public static string ConfigPath() => Get(nameof(ConfigPath));
        public static string BasePath() => Get(nameof(BasePath));
        public static string ShortcutTargetPrefix() => Get(nameof(ShortcutTargetPrefix));
        public static string ShortcutTargetSuffix() => Get(nameof(ShortcutTargetSuffix));
        public static string ShortcutArguments() => Get(nameof(ShortcutArguments));
        public static string FileTransferRetrievePrefix() => Get(nameof(FileTransferRetrievePrefix));
        public static string FileTransferRetrieveSuffix() => Get(nameof(FileTransferRetrieveSuffix));
        public static string SettingsAppPrefix() => Get(nameof(SettingsAppPrefix));
        public static string SettingsAppSuffix() => Get(nameof(SettingsAppSuffix));
        public static string Explorer() => Get(nameof(Explorer));
        public static string FilesPackage() => Get(nameof(FilesPackage));
        public static string IconExtension() => Get(nameof(IconExtension));
        public static string CacheDirectory() => Get(nameof(CacheDirectory));
        public static string TempDirectory() => Get(nameof(TempDirectory));
        public static string IconsDirectory() => Get(nameof(IconsDirectory));
        public static string VersionFormat() => Get(nameof(VersionFormat));
        public static string RuntimeVersionFormat() => Get(nameof(RuntimeVersionFormat));
        public static string RuntimeHeader() => Get(nameof(RuntimeHeader));
        public static string DefaultDirectoryPath() => Get(nameof(DefaultDirectoryPath));
        public static string TrueContent() => Get(nameof(TrueContent));
        public static string FalseContent() => Get(nameof(FalseContent));
        public static string _32 => Get("32");
        public static string _33 => Get("33");
        public static string _34 => Get("34");
        public static string _35 => Get("35");
        public static string _36 => Get("36");
        public static string _41 => Get("41");
    }
}
