/*
 * Reports facts about the running code: the name, version, path and file name of an assembly, and
 * the namespace, class and method at a chosen depth of the current call stack. Most assembly
 * helpers use Assembly.GetCallingAssembly, so they describe the assembly of whoever called them,
 * while GetAssemblyDirectoryName uses the assembly that contains this class. The stack helpers
 * take an index counted from their own caller: 0 means the method that called the helper, 1 means
 * that method's caller, and so on.
 */
using System;
using System.Reflection;

using System.Diagnostics;
using System.IO;

namespace PribeNex
{
    public static class Anwendung
    {
        public static string GetAssemblyName()
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            return assembly.GetName().Name;
        }

        public static string GetAssemblyVersion()
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            return assembly.GetName().Version.ToString();
        }

        public static string GetAssemblyLocation()
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            return assembly.Location;
        }


        public static string GetAssemblyDirectoryName()
        {
            // Uses the executing assembly, so the result is this library's folder even when the
            // call comes from another assembly. OnlineLicenseManager uses it to find its license
            // config file.
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            if (string.IsNullOrWhiteSpace(assemblyLocation))
            {
                throw new InvalidOperationException("Assembly-Location konnte nicht bestimmt werden.");
            }

            string assemblyPath = Path.GetDirectoryName(assemblyLocation);
            if (string.IsNullOrWhiteSpace(assemblyPath))
            {
                throw new InvalidOperationException("Assembly-Verzeichnis konnte nicht bestimmt werden.");
            }

            return assemblyPath;
        }


        public static string GetAssemblyFileName()
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            return Path.GetFileName(assembly.Location);
        }

        public static string GetAssemblyFileNameWithoutExtension()
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            return Path.GetFileNameWithoutExtension(assembly.Location);
        }

        public static string GetClassNamespace(int index)
        {
            StackTrace stackTrace = new StackTrace();
            // Frame 0 is this method itself, so adding 1 makes index 0 name the direct caller.
            StackFrame stackFrame = stackTrace.GetFrame(index + 1);
            MethodBase methodBase = stackFrame.GetMethod();
            return methodBase.DeclaringType.Namespace;
        }

        public static string GetClassName()
        {
            StackTrace stackTrace = new StackTrace();
            StackFrame stackFrame = stackTrace.GetFrame(1);
            MethodBase methodBase = stackFrame.GetMethod();
            return methodBase.DeclaringType.Name;
        }

        public static string GetClassName(int index)
        {
            StackTrace stackTrace = new StackTrace();
            StackFrame stackFrame = stackTrace.GetFrame(index + 1);
            MethodBase methodBase = stackFrame.GetMethod();
            return methodBase.DeclaringType.Name;
        }

        internal static string GetMethodName(int index)
        {
            StackTrace stackTrace = new StackTrace();
            StackFrame stackFrame = stackTrace.GetFrame(index + 1);
            MethodBase methodBase = stackFrame.GetMethod();
            return methodBase.Name;
        }

        public static string GetNamespaceAndClassName(int index)
        {
            // Passes index + 1 because this method adds its own frame between the caller and the
            // two helpers.
            return GetClassNamespace(index + 1) + "." + GetClassName(index + 1);
        }

        public static string GetClassAndMethodName()
        {
            // Index 1 skips this method, so a call made from FileLog.WriteEntry returns
            // "FileLog.WriteEntry".
            return GetClassName(1) + "." + GetMethodName(1);
        }

        public static string GetClassAndMethodName(int index)
        {
            return GetClassName(index + 1) + "." + GetMethodName(index + 1);
        }

    }
}
