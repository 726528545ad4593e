/*
 * Empty root class from which ProtoBase, and through it both message types here, derive.
 */
using Google.Protobuf;

namespace Obvino.Proto
{
  public class BaseData
  {
    #region Constructors

    public BaseData()
    {
    }

    #endregion

    #region Methods

    #endregion
  }
}
