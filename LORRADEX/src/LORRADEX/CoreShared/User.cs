/*
 * Account profile read from JSON, with a computed full name.
 */
using Newtonsoft.Json;
using System;

namespace LORRADEX.CoreShared
{
    public class User
    {
        public string FullName
        {
            // Joins with one space and a null part prints as empty, so FirstName "A" with LastName
            // null gives "A "; lacking JsonIgnore, it is also serialized.
            get { return $"{this.FirstName} {this.LastName}"; }
        }

        [JsonProperty("UserId")]
        public Guid UserId { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("FirstName")]
        public string FirstName { get; set; }

        [JsonProperty("LastName")]
        public string LastName { get; set; }

        [JsonProperty("CellPhoneNumber")]
        public string CellPhoneNumber { get; set; }

        public override string ToString()
        {
            return $"UserId: {UserId}, Email: {Email}, FirstName: {FirstName}, LastName: {LastName}, CellPhoneNumber: {CellPhoneNumber}";
        }
    }
}
