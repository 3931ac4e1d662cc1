/*
 * Empty class with only a parameterless constructor; it holds no state.
 */
namespace XGame.Graphics
{
    class AnimationManager
    {
        public AnimationManager()
        {
        }
    }
}
