/*
 * Marks classes for MEF export as ViewModelBase under a contract name, and AllowMultiple lets one
 * class export under several names.
 */
using System;
using System.ComponentModel.Composition;
using TalriZa.ViewModels;

//-----------------------------------------------------------------------
namespace TalriZa.AdditionalTasks
{
  //-----------------------------------------------------------------------
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  [MetadataAttribute]
  public sealed class ExportViewModelAttribute : ExportAttribute
  {
    /// <summary>
    /// Importers must ask for this exact name with the type ViewModelBase.
    /// </summary>
    public ExportViewModelAttribute(String contractName)
        : base(contractName, typeof(ViewModelBase))
    {
    }
  }
}
