/*
 * Plain data holder for one contact record: a numeric ID, name parts, email, permalink, username
 * and phone number, plus the list of groups the contact belongs to.
 */
using System.Collections.Generic;

namespace Scope.Core
{
    public class ContactWebModel
    {
        public List<GroupWebModel> Groups { get; set; }
        public long ID { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Permalink { get; set; }
        public string Username { get; set; }
        public string PhoneNumber { get; set; }

    }
}
