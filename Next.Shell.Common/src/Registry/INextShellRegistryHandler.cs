/*
 * Contract for reading and creating the control file path and order path, with a bool reporting
 * whether creation succeeded. It also appends either value as an argument to a string builder,
 * returns the WVC client path and applies arguments through Update.
 */
using System.Text;

namespace Next.Shell.Common.Registry
{
    public interface INextShellRegistryHandler
    {
        string ControlFilePath { get; set; }
        string OrderPath { get; set; }
        string ReadControlFilePath();
        bool CreateControlFilePath(string newControlFilePath);
        string ReadOrderPath();
        bool CreateOrderPath(string newOrderPath);
        void SetControlfileArgument(StringBuilder builder, string controlFileValue);
        void SetOrderPathArgument(StringBuilder builder, string orderPathValue);
        string GetWVCClientPath();
        void Update(string arguments);
    }
}
