/*
 * Signs in as the OS user, creates the named library in one committed transaction, then stores
 * each file as an item of that library. For each item it prints what was stored and the hosted
 * video's details, found through the Id read back from the item's XML content.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Threading;
using Nolics.ORMapper.Base;
using Telerik.Cms.Engine;
using Telerik.Libraries.Data;
using Telerik.Libraries.MediaProvider;

// Plays the CMS's part: signs a user in, registers the provider, creates a "Viddler" library and
// saves each given file into it as a new item.
// Usage: dotnet run --project example -- <library name> <video file>...
if (args.Length < 1)
{
    Console.Error.WriteLine("usage: example <library name> <video file>...");
    return 1;
}

// UserManager takes the current user name from the thread's principal, so the principal is set
// before any provider or library work.
Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(Environment.UserName), null);
ViddlerProvider provider = new ViddlerProvider();
// "Libraries" becomes the provider's Name and the rest become its meta fields. Only these keys can
// later be set on an item.
provider.Initialize("Libraries", "Name", "Title", "Description", "Size", "PermaLink");
ContentManager.Providers[provider.Name] = provider;

Transaction tran = new Transaction(provider.DataProvider);
Library library = new Library { Application = "/", Name = args[0], TypeName = "Viddler" };
tran.Commit();
Console.WriteLine($"Library {library.ID}, owner {library.Owner}, created {library.DateCreated}");

// Starts at 1 because args[0] is the library name.
for (int i = 1; i < args.Length; i++)
{
    byte[] bytes = File.ReadAllBytes(args[i]);
    IContent item = provider.NewContent(library.ID);
    item.SetMetaData("Name", Path.GetFileName(args[i]));
    item.SetMetaData("Size", (long)bytes.Length);
    item.Content = bytes;
    provider.SaveContent(item);

    IContent stored = provider.GetContent(item.ID);
    Console.WriteLine($"{args[i]}:");
    Console.WriteLine(stored.Content);
    Console.WriteLine($"PermaLink: {stored.GetMetaData("PermaLink")}");
    VideoElement video = XmlToObject<VideoElement>.Deserialize((string)stored.Content);
    foreach (var meta in new Media(library.ID, provider.Name).Get(video.Id).Metas)
    {
        Console.WriteLine($"  hosted {meta.Key}: {meta.Value}");
    }
}

Console.WriteLine($"Items: {library.ItemsCount}, size: {library.Size} bytes");
return 0;
