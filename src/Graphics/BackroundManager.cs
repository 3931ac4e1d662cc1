/*
 * Empty class with a parameterless constructor and no fields or behavior.
 */
namespace XGame.Graphics
{
    class BackroundManager
    {
        public BackroundManager()
        {
        }
    }
}
