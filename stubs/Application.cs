// Stand-in for the maker's application framework (Syrofen.Framework.Application): only the members the dialog calls.
namespace Syrofen.Framework.Application {
    /// <summary>
    /// The host application.
    /// </summary>
    public interface IApplicationModel {
        object Description { get; }
    }

    /// <summary>
    /// Where the host application's help is.
    /// </summary>
    public interface IApplicationHelpInformation {
        string HelpFile { get; }
    }
}
