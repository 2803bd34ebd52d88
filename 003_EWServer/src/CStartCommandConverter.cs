using System.Windows;

namespace EW_Server
{
}
