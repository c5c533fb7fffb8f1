// Files that name the server result code without importing App.Network see it as Error.
global using Error = App.Network.Error;
