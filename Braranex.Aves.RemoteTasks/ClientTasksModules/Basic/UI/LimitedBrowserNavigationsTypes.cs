/*
 * Kinds of navigation for the limited browser; NotSet is the zero default.
 */
namespace Braranex.Aves.RemoteTasks.ClientTasksModules.Basic.UI
{
    public enum LimitedBrowserNavigationsTypes
    {
        NotSet =0,
        HelpDesk =1,
    }
   

}
