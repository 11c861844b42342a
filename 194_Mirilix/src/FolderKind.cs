// The kind of shell item an icon is fetched for (ListViewIconinator).
internal enum FolderKind { File, Folder, VirtualFolder }
