/*
 * Declares an internal class in the graphics namespace that has no fields, methods or state.
 */
namespace XGame.Graphics
{
    class AnimatedSprite
    {
    }
}
