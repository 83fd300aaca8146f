using System.Linq;

namespace HyperCasual.Conditions
{
    public abstract class Condition
    {
        public abstract bool IsSatisfied();
    }

    /// <summary>
    /// Satisfied when every one of its conditions is.
    /// </summary>
    public class AllCondition : Condition
    {
        private readonly Condition[] conditions;

        public AllCondition(params Condition[] conditions)
        {
            this.conditions = conditions;
        }

        public override bool IsSatisfied()
        {
            return conditions.All(c => c.IsSatisfied());
        }
    }

    /// <summary>
    /// Satisfied when at least one of its conditions is.
    /// </summary>
    public class AnyCondition : Condition
    {
        private readonly Condition[] conditions;

        public AnyCondition(params Condition[] conditions)
        {
            this.conditions = conditions;
        }

        public override bool IsSatisfied()
        {
            return conditions.Any(c => c.IsSatisfied());
        }
    }
}
