// Written for the build: ListViewIconinator names FolderKind, which stands nowhere in the tree.
// The kind of shell item an icon is fetched for.
internal enum FolderKind { File, Folder, VirtualFolder }
