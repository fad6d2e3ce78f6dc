/*
 * Declares an operation applied from a source XML node to a target node.
 */
using System.Xml;

namespace UpdateConfigWeb
{
    interface IOperation
    {
        bool PerformOperation(XmlNode sourceRoot, XmlNode targetRoot);
    }
}
