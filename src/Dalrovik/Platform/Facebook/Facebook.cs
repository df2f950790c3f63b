/*
 * Facebook's person and story parameter types, with no members of their own.
 */
namespace Dalrovik.Platform.Facebook
{
    public sealed class Person : Social.Person
    {
    }

    public class StoryParameters
    {
    }
}
