using Microsoft.AspNetCore.Components;

namespace Zenvafen.App.PasswordManager.Components.Code;

/// <summary>
/// <para>ObvinoComponentOfType inherits from ObvinoComponentBase and adds .Parent.</para>
/// <para>Typical downward parent-child link: Form C1 -> Panel C2 -> TreeView C3</para>
/// </summary>
/// <typeparam name="P">Parent component type</typeparam>
public class ObvinoComponent<P> : ObvinoComponentBase
{
    /// <summary>
    /// <para>Parent component of type P.</para>
    /// </summary>
    [Parameter] public P Parent { get; set; }
    /// <summary>
    /// Null when Parent is not a ObvinoComponentBase, even if Parent itself is set.
    /// </summary>
    public ObvinoComponentBase ParentQc
    {
        get
        {
            if (Parent is ObvinoComponentBase)
                return (Parent as ObvinoComponentBase);
            return null;
        }
    }

    /// <summary>
    /// <para>Accesses this.ParentQc.Tag if Parent is not null. </para>
    /// <para>Used for debug tracking.</para> 
    /// </summary>
    public string GetParentTag()
    {
        if (Parent == null) return "Parent is null";
        // ParentQc is null when Parent is set but is not a ObvinoComponentBase.
        return ParentQc?.Tag ?? "Parent is not a ObvinoComponentBase";
    }

}
