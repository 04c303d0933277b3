/*
 * A Request whose root element is renamed from Request to Post.
 */
namespace Quarolix.KeyCab.Tes
{
    internal class Post : Request
    {
        public Post(){ root.Name = "Post"; }
	}
}
