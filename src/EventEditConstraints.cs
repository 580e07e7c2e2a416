using UnityEngine;
/// <summary>
/// <c>EventEditConstraints</c> is used to edit <c>RigidBodyConstraints</c> for specified rigid bodies
/// </summary>
public class EventEditConstraints : MonoBehaviour
{
    /// <summary>
    /// <para><c>rigidbodys</c> is the Array of <c>RigidBodies</c> that <c>ChangeConstraints()</c> can affect</para>
    /// <para><c>contraints</c> is the wanted <c>RigidBodyConstraints</c> which will be used to replace the current constraints</para>
    /// </summary>
    public Rigidbody[] rigidbodys;
    public RigidbodyConstraints constraints;
    /// <summary>
    /// Will update the Array of <c>RigidBodies</c> to get <c>RigidBodyConstraints</c> to equal <c>constraints</c>
    /// </summary>
    public void ChangeConstraints()
    {
        // Every listed body gets the same constraints value. A null array or a null entry throws.
        for(int i = 0; i < rigidbodys.Length; i++)
        {
            rigidbodys[i].constraints = constraints;
        }
    }
}
