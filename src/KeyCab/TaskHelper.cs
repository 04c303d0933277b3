/*
 * Declares an empty class, TaskHelper, with no members.
 */
using System.Windows.Forms;

namespace Quarolix.KeyCab
{
	class TaskHelper
	{
	}
}
