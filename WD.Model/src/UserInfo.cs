/*
 * Declares an internal class with no members, so it is visible only inside this assembly.
 */
namespace WD.Model {
	class UserInfo {
	}
}
