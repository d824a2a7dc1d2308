/*
 * Base condition that evaluates an NCalc expression. It binds each entry of the dictionary stored
 * in the context under the subclass's EntityKey as a parameter of the same name.
 */
using System;
using System.Collections.Generic;
using NCalc;

public abstract class NCalcEntityCondition : ICondition
{
    public string NCalcExpression { get; set; }

    protected NCalcEntityCondition(string nCalcExpression)
    {
        NCalcExpression = nCalcExpression;
    }

    protected NCalcEntityCondition()
    { 
    }
    protected abstract string EntityKey { get;}

    public virtual bool Check(ContextData context)
    {
        Expression e = new Expression(NCalcExpression);
        var dictionary = context.Get<Dictionary<string, object>>(EntityKey);
        // A null dictionary throws here. The result of Evaluate is cast to bool, so an expression
        // that does not yield a boolean throws.
        if (dictionary == null)
            throw new NullReferenceException("dictionary");
        foreach (var parameter in dictionary)
            e.Parameters[parameter.Key] = parameter.Value;
        return (bool)e.Evaluate();
    }
}
