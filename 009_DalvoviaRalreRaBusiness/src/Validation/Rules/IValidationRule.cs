namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    /// <summary>
    /// Basic rule in this validation library
    /// </summary>
    public interface IValidationRule
    {
        /// <summary>
        /// To express how this rule was evaluation
        /// </summary>
        bool IsValid { get; }
        /// <summary>
        /// To check this single <code>IValidationRule</code>
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool Validate(IValidationContext context);
    }
}
