/*
 * Declares an attribute that attaches a resource path string to a class, and an exception whose
 * message says that attribute is missing.
 */
using RENRINO.Core.Promise;
using System;
using UnityEngine;

namespace RENRINO.Unity.Project.UI.Tip
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TipUrlAttribute : Attribute
    {
        public string url = "";
        public TipUrlAttribute(string url)
        {
            this.url = url;
        }
    }

    public class TipNotUrlAttributeException : Exception
    {
        public TipNotUrlAttributeException() : base("没有添加[TipUrlAttribute]注解")
        {

        }
    }
}
