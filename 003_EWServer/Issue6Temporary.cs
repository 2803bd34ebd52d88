// issue 6, temporary: empty namespaces that issues 9 and 10 define once their files compile.
namespace EW_Server.Services.SecurityServices { }
namespace EW_Server.ViewModel { }
namespace EW_Server.ViewModels.SystemViewModels { }
