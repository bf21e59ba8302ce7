/*
 * Plain serialization shape for an identity: the JSON stored in the forms ticket's user data holds
 * just the authenticated flag and the name.
 */
namespace SeldeLia.AppLogic
{
    public class IdentityRepresentation
    {
        private bool ia;
        private string n;

        public bool IsAuthenticated
        {
            get 
            { 
                return ia; 
            }
            set 
            { 
                ia = value; 
            }
        }

        public string Name
        {
            get 
            { 
                return n; 
            }
            set 
            { 
                n = value; 
            }
        }
    }
}
