/*
 * Base class with a no-op Visit for subclasses to override.
 */
namespace Real
{
    public abstract class Visitor
    {
        public virtual void Visit(Instance instance)
        {
        }

        protected Visitor()
        {
        }
    }
}
