// Stand-in for the host program's project-tree tags (MT_vc.MtcTag, MtcXml): the host program can't
// be had (see README.md). The host hangs one on each node of its project tree.
using System.Windows.Forms;
using System.Xml;

namespace MT_vc
{
    /// <summary>Kind of a project-tree node: a device (MTE) or a module of the project (MTC_MOD).</summary>
    public enum MtcType
    {
        MTE,
        MTC_MOD
    }

    /// <summary>What the host keeps on a project-tree node.</summary>
    public class MtcTag
    {
        public MtcType type;
        /// <summary>The node's configuration document (.mtc); empty until it is read.</summary>
        public XmlDocument DocTag;
        /// <summary>The node's entry in the host's project (attributes type and ver).</summary>
        public XmlNode PrjTag;
    }

    /// <summary>A project-tree node backed by a configuration file.</summary>
    public class MtcXml : MtcTag
    {
        public string FileName;

        public static MtcXml GetMtcXml(TreeNode node)
        {
            return node == null ? null : node.Tag as MtcXml;
        }

        /// <summary>The host keeps each module's file name when it builds its tree.</summary>
        public string GetFileName()
        {
            return FileName;
        }

        /// <summary>Reads the configuration file into DocTag (again, when reload is set).</summary>
        public void ReadModule(bool reload)
        {
            if (reload || DocTag.DocumentElement == null)
                DocTag.Load(FileName);
        }
    }
}
