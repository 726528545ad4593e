/*
 * Holds a user's keys as a tree with one root, where each key's parent is the key it is wrapped
 * under, indexed by Id and by KeyName. Keys are added parent first: Add finds the parent through
 * WrappingKeyId, and AddChild sets the child's Lev and WrappingKeyId from it. Recursive walks
 * collect certificates or keys to insert, build subtrees, or wrap and unwrap each child key with
 * its parent's key. Every walk begins with StartRecursiveOperation, which resets the shared cnt
 * counter that AddIteration checks against a cap, so a tree runs one walk at a time.
 */
using System.Collections.Generic;
using Obvino.Models.KeyData;
using Obvino.Proto;

namespace Obvino.Shared.Core.Data
{
    /// <summary>
    /// One key in the tree: KeyObject holds the key material before wrapping or after unwrapping,
    /// and Children are the keys wrapped under this one.
    /// </summary>
    public class UserKeyNode
    {
        public UserKey UserKey { get; set; }

        public TypedData KeyObject { get; set; } = null;
        public string Certificate { get; set; } = null;

        public UserKeyNode Parent { get; set; } = null;
        public List<UserKeyNode> Children { get; set; }

        public UserKeyNode()
        {
            Children = new List<UserKeyNode>();
        }

        public UserKeyNode(UserKey uk)
            : this()
        {
            UserKey = uk;
        }

        public string ToShortStr()
        {
            // A null KeyObject prints as empty quotes; UserKey must be non-null here.
            return "UserKey=" + this.UserKey.ToShortStr() + ", KeyObject?.DataBytes='" + KeyObject?.DataBytes.ToBase64() + "'";
        }
    }


    /// <summary>
    /// This class is the Model class that represents a tree of all Keys associated with any specific user in our system.
    /// </summary>
    public class UserKeyTree
    {
        /// <summary>
        /// Cap on child visits in one walk; the start node is not counted, so 5000 descendants pass
        /// and the 5001st visit throws.
        /// </summary>
        public const int MAX_ITERATIONS = 5000;
        private int cnt = 0; // recursive iteration count, so that we don't run in infinite loop by accident
        /// <summary>
        /// Limit for the current walk, set by StartRecursiveOperation.
        /// </summary>
        private int maxCnt;

        public Dictionary<string, UserKeyNode> NodesByKeyId { get; set; } // Dictionary<Id, UserKeyNode>
        public Dictionary<string, UserKeyNode> NodesByKeyName { get; set; } // Dictionary<KeyName, UserKeyNode>
        public UserKeyNode Root { get; set; }

        public UserKeyTree()
        {
            Root = null;
            NodesByKeyId = new Dictionary<string, UserKeyNode>();
            NodesByKeyName = new Dictionary<string, UserKeyNode>();
        }

        /// <summary>
        /// A key without WrappingKeyId becomes root. A key whose wrapping key is already indexed
        /// becomes its child. A key whose wrapping key is absent is accepted as root only while the
        /// tree is empty. For example, adding A (no parent), B (under A), then C (under B) builds
        /// A→B→C; adding C first makes C the root, and A then throws because a root already exists.
        /// </summary>
        public UserKeyNode Add(UserKey uk)
        {
            if (string.IsNullOrWhiteSpace(uk.WrappingKeyId))
                return AddChild(uk, null);

            if (this.NodesByKeyId.TryGetValue(uk.WrappingKeyId, out var parent))
                return AddChild(uk, parent);

            if (Root == null)
                return AddChild(uk, null); // this is Root if it has parent but we don't have Root in our Tree ...

            throw new System.ApplicationException("Id='" + uk.Id + "' has parent (WrappingKeyId == '"
                                                + uk.WrappingKeyId + "') which cannot be found in the Tree. Please make sure that UserKeys you are adding are ordered by Lev (by Level)");
        }

        /// <summary>
        /// Adds in list order, so parents must come before children; the first failure throws and
        /// leaves the earlier keys in the tree.
        /// </summary>
        public void AddList(List<UserKey> ukList)
        {
            foreach (var uk in ukList)
                this.Add(uk);
        }


        /// <summary>
        /// Every check that throws runs before anything changes, so a rejected key leaves both
        /// indexes and the parent untouched. For a child, Lev becomes the parent's Lev + 1 and
        /// WrappingKeyId is overwritten with the parent's Id; a root keeps its own values.
        /// </summary>
        public UserKeyNode AddChild(UserKey uk, UserKeyNode parent)
        {
            if (NodesByKeyId.ContainsKey(uk.Id))
                throw new System.ApplicationException("Id='" + uk.Id + "' already exists in this Tree");
            if (NodesByKeyName.ContainsKey(uk.KeyName))
                throw new System.ApplicationException("KeyName='" + uk.KeyName + "' already exists in this Tree");

            var ukn = new UserKeyNode(uk);
            if (parent != null)
            {
                parent.Children.Add(ukn);
                ukn.UserKey.Lev = parent.UserKey.Lev + 1;
                ukn.UserKey.WrappingKeyId = parent.UserKey.Id;
            }
            else if (Root == null)
                Root = ukn;
            else
                throw new System.ApplicationException("Id='" + uk.Id + "' has parent == null so it must be Root but we already have Root in this Tree");
            NodesByKeyId.Add(uk.Id, ukn);
            NodesByKeyName.Add(uk.KeyName, ukn);
            return ukn;
        }

        /// <summary>
        /// Same as the UserKey overload but attaches an existing node; any Children it already has
        /// come along in the structure but are not added to the indexes.
        /// </summary>
        public UserKeyNode AddChild(UserKeyNode ukn, UserKeyNode parent)
        {
            var uk = ukn.UserKey;
            if (NodesByKeyId.ContainsKey(uk.Id))
                throw new System.ApplicationException("Id='" + uk.Id + "' already exists in this Tree");
            if (NodesByKeyName.ContainsKey(uk.KeyName))
                throw new System.ApplicationException("KeyName='" + uk.KeyName + "' already exists in this Tree");
            if (parent != null)
            {
                parent.Children.Add(ukn);
                ukn.UserKey.Lev = parent.UserKey.Lev + 1;
                ukn.UserKey.WrappingKeyId = parent.UserKey.Id;
            }
            else if (Root == null)
                Root = ukn;
            else
                throw new System.ApplicationException("Id='" + uk.Id + "' has parent == null so it must be Root but we already have Root in this Tree");
            NodesByKeyId.Add(uk.Id, ukn);
            NodesByKeyName.Add(uk.KeyName, ukn);
            return ukn;
        }

        /// <summary>
        /// Indexes the root without duplicate checks; Dictionary.Add throws if its Id or KeyName is
        /// already present, so this only succeeds on a tree that holds neither.
        /// </summary>
        public void SetRoot(UserKeyNode root)
        {
            Root = root;
            NodesByKeyId.Add(root.UserKey.Id, root);
            NodesByKeyName.Add(root.UserKey.KeyName, root);
        }


        /// <summary>
        /// Returns a new tree whose root is the existing node object, then indexes that node's
        /// descendants. The nodes are the same objects as in this tree, so changes to them show in
        /// both. Returns null when startKeyId is not indexed.
        /// </summary>
        public UserKeyTree GetSubtree(string startKeyId)
        {
            if (!this.NodesByKeyId.TryGetValue(startKeyId, out var node)) return null;
            var subTree = new UserKeyTree();
            subTree.SetRoot(node);
            // The counter is reset on the new tree because BuildIndexRecursive runs against that
            // tree's own cnt.
            subTree.StartRecursiveOperation(MAX_ITERATIONS);
            subTree.BuildIndexRecursive(node);
            return subTree;
        }

        public List<UserKey> GetSubtreeAsUserKeyList(string startKeyId)
        {
            if (!this.NodesByKeyId.TryGetValue(startKeyId, out var node)) return null;

            // Pre-order list: the start key first, then each child followed by its descendants;
            // the whole tree's size serves as an upper bound for capacity.
            var userKeys = new List<UserKey>(this.NodesByKeyId.Count);
            userKeys.Add(node.UserKey);
            this.StartRecursiveOperation(MAX_ITERATIONS);
            BuildListRecursive(node, userKeys);
            return userKeys;
        }


        /// <summary>
        /// Returns the number of child visits, which equals the number of keys wrapped once the
        /// walk completes.
        /// </summary>
        public int WrapKeys(UserKeyNode startNode)
        // returns number of Wrapped keys
        {
            this.StartRecursiveOperation(MAX_ITERATIONS);
            this.WrapNodeRecursive(startNode);
            return this.cnt;
        }

        public int UnwrapKeys(UserKeyNode startNode)
        // returns number of Unwrapped keys
        {
            this.StartRecursiveOperation(MAX_ITERATIONS);
            this.UnwrapNodeRecursive(startNode);
            return this.cnt;
        }


        /// <summary>
        /// Pre-order, start node included, skipping nodes whose Certificate is null or blank.
        /// </summary>
        public List<string> GetCertsToPublish(UserKeyNode startNode)
        {
            var res = new List<string>();
            this.StartRecursiveOperation(MAX_ITERATIONS);
            if (!string.IsNullOrWhiteSpace(startNode.Certificate))
                res.Add(startNode.Certificate);
            this.GetCertsToPublishRecursive(startNode, res);
            return res;
        }

        private void GetCertsToPublishRecursive(UserKeyNode node, List<string> res)
        {
            foreach (var child in node.Children)
            {                
                if(this.AddIteration())
                {
                    if (!string.IsNullOrWhiteSpace(child.Certificate))
                        res.Add(child.Certificate);

                    GetCertsToPublishRecursive(child, res);
                }
                else
                {
                    throw new System.ApplicationException("reached MAX iteration count - may have some infinite loop in our tree?");
                }
            }
        }


        public List<UserKey> GetUserKeysToInsert(UserKeyNode startNode)
        {
            var res = new List<UserKey>();
            this.StartRecursiveOperation(MAX_ITERATIONS);
            // Only keys flagged IsInsert are returned, start node included, in pre-order.
            if (startNode.UserKey.IsInsert)
                res.Add(startNode.UserKey);
            GetUserKeysToInsertRecursive(startNode, res);
            return res;
        }

        private void GetUserKeysToInsertRecursive(UserKeyNode node, List<UserKey> res)
        {
            foreach (var child in node.Children)
            {
                if(this.AddIteration())
                {
                    if (child.UserKey.IsInsert)
                        res.Add(child.UserKey);

                    this.GetUserKeysToInsertRecursive(child, res);
                }
                else
                {
                    throw new System.ApplicationException("reached MAX iteration count - may have some infinite loop in our tree?");
                }
            }
        }


        protected void StartRecursiveOperation(int maxNodes)
        {
            this.maxCnt = maxNodes;
            this.cnt = 0;
        }

        /// <summary>
        /// Counts one visit and reports whether the cap still holds; with maxCnt 3 successive calls
        /// return true, true, true, false, and callers throw on false.
        /// </summary>
        protected bool AddIteration()
        {
            this.cnt += 1;
            return this.cnt <= this.maxCnt;
        }

        protected void BuildListRecursive(UserKeyNode node, List<UserKey> res)
        {
            foreach (var child in node.Children)
            {
                if(AddIteration())
                {
                    res.Add(child.UserKey);
                    BuildListRecursive(child, res);
                }
                else
                {
                    throw new System.ApplicationException("reached MAX iteration count - may have some infinite loop in our tree?");
                }
            }
        }

        protected void BuildIndexRecursive(UserKeyNode node)
        {
            foreach (var child in node.Children)
            {
                if(AddIteration())
                {
                    NodesByKeyId.Add(child.UserKey.Id, child);
                    NodesByKeyName.Add(child.UserKey.KeyName, child);
                    BuildIndexRecursive(child);
                }
                else
                {
                    throw new System.ApplicationException("reached MAX iteration count - may have some infinite loop in our tree?");
                }
            }
        }


        /// <summary>
        /// Children are wrapped only below nodes colored "OR" or "BK". A child of another color is
        /// still wrapped by its parent, but its own children are left alone. A start node of
        /// another color wraps nothing, and the walk returns 0.
        /// </summary>
        protected void WrapNodeRecursive(UserKeyNode node)
        {
            if (node.UserKey.KeyColor == "OR" || node.UserKey.KeyColor == "BK")
            {
                foreach (var child in node.Children)
                {
                    if(AddIteration())
                    {
                        WrapChildKey(child, node);
                        WrapNodeRecursive(child);
                    }
                    else
                    {
                        throw new System.ApplicationException("reached MAX iteration count - may have some infinite loop in our tree?");
                    }
                }
            }
        }

        protected static void WrapChildKey(UserKeyNode child, UserKeyNode parent)
        // Wraps child's KeyObject with symmetrical key of given parent node (obviously parent.KeyObject can be both public(sign) or private(decrypt) key...)
        {
            // Both KeyObjects must be set: the child's bytes are encrypted under the parent's key
            // and stored as base64, and WrappingKeyId is reset to the parent's Id.
            child.UserKey.WrappedKey = CryptoUtils.SymEncrypt(child.KeyObject.GetByteArray(), parent.KeyObject.AsCryptoKey, null).GetBase64String();
            child.UserKey.WrappingKeyId = parent.UserKey.Id;
        }

        protected void UnwrapNodeRecursive(UserKeyNode node)
        {
            foreach (var child in node.Children)
            {
                if(AddIteration())
                {
                    // The child is unwrapped before recursing into it because its restored
                    // KeyObject is the key its own children are decrypted with. Unlike wrapping,
                    // every level is visited regardless of KeyColor.
                    UnwrapChildKey(child, node);
                    UnwrapNodeRecursive(child);
                }
                else
                {
                    throw new System.ApplicationException("reached MAX iteration count - may have some infinite loop in our tree?");
                }
            }
        }

        protected static void UnwrapChildKey(UserKeyNode child, UserKeyNode parent)
        // Unwraps child's KeyObject with symmetrical key of given parent node (obviously parent.KeyObject can be both public(sign) or private(decrypt) key...)
        {
            // Replaces the child's KeyObject with a TypedData built from the decrypted WrappedKey;
            // the parent's KeyObject must already be present.
            child.KeyObject = TypedData.Create(CryptoUtils.SymDecrypt(child.UserKey.WrappedKey, parent.KeyObject.AsCryptoKey));
        }
    }
}
