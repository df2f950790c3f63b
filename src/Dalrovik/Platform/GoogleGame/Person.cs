/*
 * Adds no fields to Social.Person; only its ToString text differs, naming PersonId and Alias.
 */
using Newtonsoft.Json;

namespace Dalrovik.Platform.GoogleGame
{
	public sealed class Person : Social.Person
	{
		public Person() : base()
		{
		}

        public override string ToString()
        {
            return $"GoogleGame.Person - PersonId: {PersonId} | Alias: {Alias}";
        }
	}
}
