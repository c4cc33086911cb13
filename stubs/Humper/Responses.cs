// Stand-in for the Humper collision library (not served by NuGet): what a sweep does at a box.
namespace Humper.Responses
{
    public enum CollisionResponses
    {
        None,
        Touch,
        Slide
    }

    public class CollisionResponse
    {
        public readonly CollisionResponses response;

        private CollisionResponse(CollisionResponses newResponse)
        {
            response = newResponse;
        }

        public static CollisionResponse Create(ICollision collision, CollisionResponses response)
        {
            return new CollisionResponse(response);
        }
    }
}
