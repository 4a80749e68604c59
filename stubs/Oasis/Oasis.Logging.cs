// Stand-in for the Oasis hot-update framework's logging: BootStrap imports its namespace and calls none of its types.
namespace Oasis.Logging { }
