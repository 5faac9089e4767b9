namespace CalroVex.Utils
{
    /// <summary>
    /// An open document of the application.
    /// </summary>
    public interface IAppDoc
    {
    }

    /// <summary>
    /// Gives the module the running application, which the host sets as it starts.
    /// </summary>
    public static class MainApp
    {
        public static object App { get; set; }
    }
}
