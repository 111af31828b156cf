// Stand-in for the sign-in service, which is not part of this program:
// it holds the user that sign-in puts in the session.
namespace Jalsano
{
    public class AuthenticationService
    {
        public AuthenticatedUser AuthenticatedUser { get; set; }
    }

    public class AuthenticatedUser
    {
        public bool IsSuperAdmin { get; set; }
    }
}
