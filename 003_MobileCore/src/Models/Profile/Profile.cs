namespace Mobile.Core.Models.Profile
{
    /// <summary>
    /// The member's own contact details as edited on the profile page.
    /// </summary>
    public class Profile
    {
        public int CustomerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
