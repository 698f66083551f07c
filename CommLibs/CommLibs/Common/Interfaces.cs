namespace CommLibs.Common
{
    /// <summary>A feature that the PC may or may not have.</summary>
    public interface ISupport
    {
        bool IsSupport();
    }

    /// <summary>An audio tab that refreshes its panels.</summary>
    public interface IAudioTab
    {
        void Initialize();
    }
}
